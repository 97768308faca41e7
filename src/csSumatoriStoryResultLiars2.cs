/*
 * Extends the liar screen to handle three or four suspects. Awake creates child objects that host
 * the fade and move-out animators. FinishLoad lays out three or four thumbnails. A pick first
 * fades the other buttons and asks for confirmation; only a Yes runs the move-out animation and
 * then the base selection flow.
 */
using UnityEngine;
using System.Collections.Generic;

// 4人対応版
public class csSumatoriStoryResultLiars2 : csSumatoriStoryResultLiars {

	[SerializeField] protected UITexture textureCharacter4;

	[SerializeField] protected GameObject[] _objCharacters;

	[SerializeField] protected csColorUpdater[] _colorBtnFadeout;

	[SerializeField] protected csColorUpdater[] _colorBtns;

	private csSumatoriStoryResultLiarsFadeAnimation _btnFadeAni;

	private csSumatoriStoryResultLiarsBtnMoveOutsideAnimation _btnMoveAni;

	private bool _isSelected = false;

	protected override void Awake()
	{
		base.Awake();

		// アニメーションコントローラーを生成
		var fade = new GameObject("btnFade");
		// The helpers are children of this screen. The fade helper gets its overlay updaters here,
		// so fadeOut can run as soon as a pick arrives.
		fade.transform.parent = this.transform;
		_btnFadeAni = fade.AddComponent<csSumatoriStoryResultLiarsFadeAnimation>();
		_btnFadeAni.setColorUpdaters(_colorBtnFadeout);

		var move = new GameObject("btnMove");
		move.transform.parent = this.transform;
		_btnMoveAni = move.AddComponent<csSumatoriStoryResultLiarsBtnMoveOutsideAnimation>();
	}

	protected override void Start () {
		base.Start ();
	}

	public void OnSelectCharacter4()
	{
		OnSelectCharacter(3);
	}

	protected override void FinishLoad(string liarId, List<csSumatoriLiarInfo.Liar> liarList)
	{
		// リストの差し替え
		csStoryResultSwapData swap = GM.SwapData as csStoryResultSwapData;
		swap.setLiarList(liarId, liarList);

		// 容疑者画像
		textureCharacter1.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[0].thumbChar);
		textureCharacter2.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[1].thumbChar);
		textureCharacter3.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[2].thumbChar);

		// With four entries, the slots sit at x -400, -132, 132 and 400. With three, the fourth
		// slot is hidden and the others sit at -268, 0 and 268.
		if(liarList.Count > 3)		// 4人目がいるなら
		{
			_objCharacters[3].SetActive(true);
			textureCharacter4.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + liarList[3].thumbChar);

			csAssistFunc.LocalTransformSetX(_objCharacters[0].transform, -400);
			csAssistFunc.LocalTransformSetX(_objCharacters[1].transform, -132);
			csAssistFunc.LocalTransformSetX(_objCharacters[2].transform,  132);
			csAssistFunc.LocalTransformSetX(_objCharacters[3].transform,  400);
		}
		else
		{
			_objCharacters[3].SetActive(false);
			csAssistFunc.LocalTransformSetX(_objCharacters[0].transform, -268);
			csAssistFunc.LocalTransformSetX(_objCharacters[1].transform,  0);
			csAssistFunc.LocalTransformSetX(_objCharacters[2].transform,  268);
		}

		// 開始アニメーション
		_phase = LiarsPhase.Opening;
		animation.PlayOpening(
			() =>
			{
				_phase = LiarsPhase.WaitingSelectCharacter;
			},
			false);
	}

	/// <summary>
	/// キャラ選択(0～3)
	/// </summary>
	public override void OnSelectCharacter(int index)
	{

		// _isSelected is set only after a Yes and is never cleared here, so a confirmed pick
		// blocks all later picks on this screen.
		if(animation.isAnimating || _isSelected || _phase != LiarsPhase.WaitingSelectCharacter) return;


		selectCharacterIndex	= index;

		// The other buttons fade while the popup is open; answering No reverses the fade.
		_btnFadeAni.fadeOut( index );

		csSumatoriStoryResultLiarsConfirmationPopup.createInstanceFromPrefab((bool isYes) => { // YESボタンを押せば遷移

			if(isYes)
			{
				_isSelected = true;
				// Once the move-out and its delay finish, base.OnSelectCharacter runs its own
				// checks, then shows the intro and sends the choice.
				_btnMoveAni.StartMoveOutsideAnimation(_objCharacters, _colorBtns, index, () => base.OnSelectCharacter(index) );
			}
			else
			{
				_btnFadeAni.cancelFadeOut();
			}
		});
	}
}
