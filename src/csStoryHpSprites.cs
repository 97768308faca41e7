/*
 * Shows HP as a row of sprites: each index below the current HP gets one sprite name and the rest
 * get the other. It redraws only when HP changes.
 */
using UnityEngine;

public class csStoryHpSprites : MonoBehaviour {
	[SerializeField] UISprite[] _spritesHp;

	int _hp;
	
	csGameManager _gm;
	public csGameManager GM
	{
		get {
			if(_gm == null){
				_gm = C.GM();
			}
			return _gm;
		}
	}

	// Use this for initialization
	protected void Start ()
	{
		int kINIT_VALUE = -99;
		_hp = kINIT_VALUE;
		UpdateView();
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateView();
	}

	void UpdateView()
	{
		if(_hp != GM.GameInfo.StatusInfo.HP){
			_hp = GM.GameInfo.StatusInfo.HP;
			for(int i = 0; i < _spritesHp.Length; ++i){
				_spritesHp[i].spriteName = i >= _hp ? "img_header_tkcircle2" : "img_header_tkcircle1";
			}
		}
	}
}
