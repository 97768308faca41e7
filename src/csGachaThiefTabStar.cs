/*
 * Star tab of the thief gacha screen. Open shows the crystal and the gacha button bright and
 * enabled while a login gacha is pending, and dark and disabled otherwise. OnPlayStar checks the
 * pending state again at press time, fades out and opens the login gacha popup. When that popup
 * completes, the tab runs Open again to refresh the button.
 */
using UnityEngine;
using System.Collections.Generic;

public class csGachaThiefTabStar : csGachaThiefTabBase {
	private const string kSPRITENAME_KRISTA_ON = "img_star_clista"; // クリスタ明るい画像
	private const string kSPRITENAME_KRISTA_OFF = "img_star_clista2"; // クリスタ暗い画像
	private const string kSPRITENAME_BUTTON_GACHA_ON = "btn_star_roulette"; // ガチャボタン明るい画像
	private const string kSPRITENAME_BUTTON_GACHA_OFF = "btn_star_roulette2"; // ガチャボタン暗い画像

	private const int kVALUE_STAR = 1; // ログイン 1回あたりの必要 スター耐久数

	// ■インスペクタから参照
	[SerializeField]
	private UISprite _spriteKrista;
	[SerializeField]
	private UIButton _buttonGacha;
	[SerializeField]
	private UISprite _spriteButtonGacha;

	//==============================================================
	// ■PageController用
	public override void Open() {

		// ログインガチャが必要ならボタンを ON にする
		bool buttonOn = csThiefGachaLoginCount.IsNeedLoginGacha();
		if( buttonOn ) {
			_spriteKrista.spriteName = kSPRITENAME_KRISTA_ON;
			_buttonGacha.isEnabled = true;
			_spriteButtonGacha.spriteName = kSPRITENAME_BUTTON_GACHA_ON;
		} else {
			_spriteKrista.spriteName = kSPRITENAME_KRISTA_OFF;
			_buttonGacha.isEnabled = false;
			_spriteButtonGacha.spriteName = kSPRITENAME_BUTTON_GACHA_OFF;
		}
	}

	/// <summary>
	/// ボタンが押された
	/// </summary>
	public void OnPlayStar() {
		// 演出中はタッチを受け付けない
		if( csThiefCloseButton.IsAnimating ) { return; }

		// 消化しきっていなかったらガチャのポップアップを表示する
		if( csThiefGachaLoginCount.IsNeedLoginGacha() ) {
			csMoveSceneAnimation.FadeOutAlpha(
				delegate( csMoveSceneAnimation anim ) {
					csThiefGachaLoginPopop popup = csThiefGachaLoginPopop.showPopup();
					// After the gacha finishes, Open re-reads the pending state, which dims the
					// button once no login gacha remains.
					popup.evGachaComplete += delegate() {
						this.Open();
					};
					csMoveSceneAnimation.FadeInAlpha( null );
					if( anim != null ) { anim.Remove(); }
				}
			);
		}
	}
}
