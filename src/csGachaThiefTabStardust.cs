/*
 * Stardust tab of the thief gacha screen. Open enables the multi and single buttons according to
 * the stardust ticket count. Each button fades out and opens the stardust gacha popup with its
 * ticket type. When that popup completes, the tab runs Open again so the buttons match the new
 * ticket count.
 */
using UnityEngine;
using System.Collections.Generic;

public class csGachaThiefTabStardust : csGachaThiefTabBase {
	private const int kVALUE_MULTI_STARDUST = 10; // スターダストを消費するマルチガチャに必要な値
	private const int kVALUE_SINGLE_STARDUST = 1; // スターダストを消費するシングルガチャに必要な値

	// ■インスペクタから参照
	[SerializeField]
	private UIButton _buttonMulti;
	[SerializeField]
	private UISprite _spriteButtonMulti;
	[SerializeField]
	private UIButton _buttonSingle;
	[SerializeField]
	private UISprite _spriteButtonSingle;

	//==============================================================
	// ■PageController用
	public override void Open() {
		// スターダストのチケット枚数を参照しボタンの表示を変更する

		int ticketCnt = C.GM().GameInfo.getItemInfo<ItemInfoThief>().StardustTicket;

		// マルチガチャ
		if( kVALUE_MULTI_STARDUST <= ticketCnt ) {
			_buttonMulti.isEnabled = true;
			_spriteButtonMulti.color = Color.white;
		} else {
			_buttonMulti.isEnabled = false;
			_spriteButtonMulti.color = Color.gray;
		}

		// シングルガチャ
		if( kVALUE_SINGLE_STARDUST <= ticketCnt ) {
			_buttonSingle.isEnabled = true;
			_spriteButtonSingle.color = Color.white;
		} else {
			_buttonSingle.isEnabled = false;
			_spriteButtonSingle.color = Color.gray;
		}
	}

	/// <summary>
	/// スターダストマルチガチャ ボタンが押された
	/// </summary>
	public void OnPlayStardustMulti() {
		// 演出中はタッチを受け付けない
		if( csThiefCloseButton.IsAnimating ) { return; }

		// The handler does not check the ticket count itself. Only the button state set in Open
		// keeps it from being used without enough tickets.
		csMoveSceneAnimation.FadeOutAlpha(
			delegate( csMoveSceneAnimation anim ) {
				csThiefGachaStardustPopop popup = csThiefGachaStardustPopop.showPopup( csThiefGachaStardustPopop.TicketTypes.Multi );
				popup.evGachaComplete += delegate() {
					this.Open();
				};
				csMoveSceneAnimation.FadeInAlpha( null );
				if( anim != null ) { anim.Remove(); }
			}
		);
	}

	/// <summary>
	/// スターダストシングルガチャ ボタンが押された
	/// </summary>
	public void OnPlayStardustSingle() {
		// 演出中はタッチを受け付けない
		if( csThiefCloseButton.IsAnimating ) { return; }

		// This follows the same flow as the multi button, but opens the popup with the Single
		// ticket type.
		csMoveSceneAnimation.FadeOutAlpha(
			delegate( csMoveSceneAnimation anim ) {
				csThiefGachaStardustPopop popup = csThiefGachaStardustPopop.showPopup( csThiefGachaStardustPopop.TicketTypes.Single );
				popup.evGachaComplete += delegate() {
					this.Open();
				};
				csMoveSceneAnimation.FadeInAlpha( null );
				if( anim != null ) { anim.Remove(); }
			}
		);
	}
}
