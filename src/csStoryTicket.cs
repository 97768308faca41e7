/*
 * Shows the HP value from the parent status view's game info as a ticket count, refreshed every
 * frame. It appears on a label, a shadow label prefixed with "[b]", and a numeral sprite.
 */
using UnityEngine;

public class csStoryTicket : csStoryUserStatusPartsBase {
	[SerializeField]
	private UISprite[] _spriteTickets = null;
	[SerializeField]
	private UILabel _labelTicket = null;
	[SerializeField]
	private UILabel _labelTicketShadow = null;

	[SerializeField]
	private UISprite _spriteTicket = null;

	private const string kKEY_COMMONNUMBER = "txt_story_no";

	[SerializeField]
	private float _fadeSpd = 1.0f;

	private float[] _alphaList = new float[2];

	// Use this for initialization
	void Start () {
		this.UpdateView();
	}
	
	// Update is called once per frame
	void Update () {
		this.UpdateView();
	}

	/**
	* ビューに反映
	*/
	private void UpdateView() {

		if ( this._labelTicket != null ) {
			this._labelTicket.text = this.Parent.GM.GameInfo.StatusInfo.HP.ToString();
		}
		if ( this._labelTicketShadow != null ) {
			this._labelTicketShadow.text = "[b]" + this._labelTicket.text;
		}

		if (this._spriteTicket != null) {
			int num = this.Parent.GM.GameInfo.StatusInfo.HP;
			// Values above 9 are capped, so HP 12 selects the sprite "txt_story_no9". Values below
			// 9 are used as they are.
			if ( 9 < num) {
				num = 9;
			}
			this._spriteTicket.spriteName = csStoryTicket.kKEY_COMMONNUMBER + num.ToString(); 
		}
	}
}
