/*
 * Shows one coin's name and formatted price, and hands the coin back through the callback given to
 * setCoinInfo when touched; setCoinInfo has to run before Start, because an entry with no coin
 * info hides itself there.
 */
using UnityEngine;


public class csPerfectItemListItem : MonoBehaviour {
	
	public delegate void TouchItem(csCoinInfo info);

	private TouchItem _evTouchItem = null;

	[SerializeField] private UILabel _labelCoinName = null;
	[SerializeField] private UILabel _labelPrice = null;
	
	private csCoinInfo _info;
	// Use this for initialization
	void Start () {
		if(_info == null)
		{
			this.gameObject.SetActive(false);
			return;
		}
		
		_labelCoinName.text = _info.Name;
		
		string temp = csGameManager.GetString("SH000005");
		temp = temp.Replace("@s", _info.Price.ToString());
		_labelPrice.text = temp;
		
	}
	
	public void setCoinInfo(csCoinInfo info, TouchItem evFunc)
	{
		_info = info;
		_evTouchItem = evFunc;
	}
	
	public void OnTouchItem()
	{
		if (_evTouchItem != null && _info != null)
			_evTouchItem(_info);
	}
}
