/*
 * Displays one route choice: its text, a thumbnail loaded from the route link, and a lock with a
 * dimmed image for secret routes. The owner calls setData right after creating the item, and Start
 * builds the display from that data. Taps on non-secret items are passed up through evTouchItem.
 */
using UnityEngine;

public class csSelectMoneyRouteItem : MonoBehaviour {
	public delegate void TouchItem(csSelectMoneyRouteItem item);
	public event TouchItem evTouchItem;
	
	[SerializeField]
	private UILabel _label;
	[SerializeField]
	private UITexture _tex;
	[SerializeField]
	private GameObject _objLock;

	private csSelectItem.Type _type;
	private SelectData _selectData;

	[SerializeField]
	private Animation _animation;
	
	public csSelectItem.Type ItemType {
		get {
			return _type;
		}
	}

	public SelectData Data {
		get {
			return _selectData;
		}
	}
	
	void Start()
	{
		// Without data the item keeps the default Type value, Normal.
		if( null == _selectData )
		{
			return;
		}
		
		// Uses the same type letters as csSelectItem.
		switch ( _selectData.type )
		{
		case ("N"):
		{
			_type = csSelectItem.Type.Normal;
			break;
		}
		case ("S"):
		{
			_type = csSelectItem.Type.Secret;
			break;
		}
		case ("D"):
		{
			_type = csSelectItem.Type.DontSelect;
			break;
		}
		default:
		{
			_type = csSelectItem.Type.Hide;
			break;
		}
		}
			
		_label.text = _selectData.text;

		{
			// For example, link "r1" loads "THUMB/r1_thumb".
			string targetKey = _selectData.link + "_thumb";
			_tex.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile( "THUMB/" + targetKey );
		}
		
		bool isSecret = ( _type == csSelectItem.Type.Secret );
		if( true == isSecret )
		{
			_tex.color = new Color( 0.5f, 0.5f, 0.5f );
		}
		else
		{
			_tex.color = new Color( 1.0f, 1.0f, 1.0f );
		}
		_objLock.SetActive( isSecret );
	}
	
	public void setData(SelectData data) {
		_selectData = data;
	}
	
	public void StartSelectedAnimation()
	{
		_animation.Play();
	}
	
	/// <summary>
	/// Secret routes do nothing when tapped. Other types, including DontSelect and Hide, are
	/// reported.
	/// </summary>
	public void OnClickItem() {
		if ( _type == csSelectItem.Type.Secret )
		{
			return;
		}

		if (evTouchItem != null) {
			evTouchItem( this );
		}
	}
}
