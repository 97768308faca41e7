/*
 * Popup menu for a single detective stage. PlayOpenAnimation sets the start, continue and purchase
 * buttons from the stage data and its coin info, stores the stage and fades the panel in;
 * PlayCloseAnimation fades it out. The button handlers only raise the start, continue or purchase
 * event with the stored stage, so the subscriber decides what follows, and starting over a
 * resumable stage asks for confirmation first. A separate tween fades a bird text sprite in, holds
 * it, then fades it out.
 */
using UnityEngine;

//----------------------------------------------------------------------------
/// <summary>
/// ステージをプレイする際のメニュー
/// </summary>
public class csStoryMapDetectPlayMenu : MonoBehaviour
{
	//----------------------------------------------------------------------------
	/// <summary>
	/// プレイ開始デリゲート
	/// </summary>
	public delegate void PlayMenuSelected(csStoryMapDetectPlayMenu playMenu, DetectStageData data);

	//----------------------------------------------------------------------------
	// 画像名
	private const string kSPRITENAME_BTN_BLUE = "bg_btn_blue_big";
	private const string kSPRITENAME_BTN_GRAY = "bg_btn_gray_big";
	private const string kSPRITENAME_BIRD_NORMAL = "img_home_yomihodai01";
	private const string kSPRITENAME_BIRD_SALE = "img_home_yomihodai02";

	[SerializeField]
	private UIPanel _panel = null;

	[SerializeField]
	private UIButton _buttonStart = null;

	[SerializeField]
	private UISprite _spriteButtonStart = null;

	[SerializeField]
	private UILabel _labelButtonStart = null;

	[SerializeField]
	private UIButton _buttonContinue = null;

	[SerializeField]
	private UIButton _buttonContinuePurchased = null;

	[SerializeField]
	private UISprite _spriteButtonContinue = null;

	[SerializeField]
	private UISprite _spriteButtonContinuePurchased = null;

	[SerializeField]
	private UILabel _labelButtonContinue = null;

	[SerializeField]
	private UILabel _labelButtonContinuePurchased = null;

	[SerializeField]
	private UILabel _labelButtonPurchase = null;

	[SerializeField]
	private GameObject _objMenuNormal = null;

	[SerializeField]
	private GameObject _objMenuPurchased = null;

	[SerializeField]
	private UISprite _spriteBird = null;

	[SerializeField]
	private UISprite _spriteBirdTxt = null;

	/// <summary>
	/// Shared by the open, close and bird-text tweens; delay applies to the open and close fades
	/// and to the bird-text fade-in.
	/// </summary>
	public float duration = 0.3f;

	public float delay = 0.0f;
	
	/// <summary>
	/// Passed to the tween as the enum's name string.
	/// </summary>
	public iTween.EaseType easeType = iTween.EaseType.linear;

	//----------------------------------------------------------------------------
	private DetectStageData _stageData = null;

	private bool _isStartEnabled = false;

	/// <summary>
	/// Set by PlayOpenAnimation; the map page reads it after a purchase to choose between resuming
	/// and starting fresh.
	/// </summary>
	private bool _isContinueEnabled = false;

	//----------------------------------------------------------------------------
	private PlayMenuSelected _evPlayStart = null;

	/// <summary>
	/// The handlers are kept in private delegates so the OnPlay and OnPurchase methods can invoke
	/// them directly and OnDestroy can clear them.
	/// </summary>
	public event PlayMenuSelected evPlayStart
	{
		add { _evPlayStart += value; }
		remove { _evPlayStart -= value; }
	}

	//----------------------------------------------------------------------------
	private PlayMenuSelected _evPlayContinue = null;

	public event PlayMenuSelected evPlayContinue
	{
		add { _evPlayContinue += value; }
		remove { _evPlayContinue -= value; }
	}

	//----------------------------------------------------------------------------
	private PlayMenuSelected _evPurchase = null;

	public event PlayMenuSelected evPurchase
	{
		add { _evPurchase += value; }
		remove { _evPurchase -= value; }
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// パートデータ
	/// </summary>
	public DetectStageData StageData { get { return _stageData; } }

	public bool IsStartEnabled { get { return _isStartEnabled; } }

	public bool IsContinueEnabled { get { return _isContinueEnabled; } }

	//----------------------------------------------------------------------------
	/// <summary>
	/// 破棄時のハンドラ
	/// </summary>
	private void OnDestroy()
	{
		_evPlayStart = null;
		_evPlayContinue = null;
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// プレイボタンを押したとき
	/// </summary>
	public void PlayOpenAnimation(DetectStageData data)
	{
		// A null coin means the stage has nothing to buy, which enables start and selects the
		// purchased layout.
		csCoinInfo coinInfo = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(data.CoinId);

		// ボタンOKの判定
		// コインが無い時か購入済みの時はスタートボタンを押下可能に
		_isStartEnabled = data.ProgressKind != DetectProgressKind.Package ||
						  coinInfo == null ||
						  (data.ProgressKind == DetectProgressKind.Package && data.IsPurchased);

		// Start is disabled only for a Package stage that has a coin and is not purchased; that
		// case gets the gray sprite and a black label.
		_buttonStart.enabled = _isStartEnabled;
		_spriteButtonStart.spriteName = _isStartEnabled ? kSPRITENAME_BTN_BLUE : kSPRITENAME_BTN_GRAY;
		_labelButtonStart.color = _isStartEnabled ? Color.white : Color.black;

		// 途中から始めるかどうか
		_isContinueEnabled = data.Status == DetectClearStatus.Reading || data.Status == DetectClearStatus.Unsolving;
		// Continue is enabled only for Reading or Unsolving status; the purchased-layout copies
		// mirror the normal continue button.
		_buttonContinue.enabled = _isContinueEnabled;
		_buttonContinuePurchased.enabled = _buttonContinue.enabled;
		_spriteButtonContinue.spriteName = _isContinueEnabled ? kSPRITENAME_BTN_BLUE : kSPRITENAME_BTN_GRAY;
		_spriteButtonContinuePurchased.spriteName = _spriteButtonContinue.spriteName;
		_labelButtonContinue.color = _isContinueEnabled ? Color.white : Color.black;
		_labelButtonContinuePurchased.color = _labelButtonContinue.color;

		// 購入判定
		if (coinInfo == null || data.IsPurchased)
		{
			_objMenuNormal.SetActive(false);
			_objMenuPurchased.SetActive(true);
		}
		else
		{
			_objMenuNormal.SetActive(true);
			_objMenuPurchased.SetActive(false);

			string text = null;
			// The checks do not exclude each other, but each coin has one Identity, so at most one
			// key is chosen.
			if (coinInfo.Identity == csCoinInfo.CoinIdentityKind.NR)
			{
				text = csGameManager.GetString("SM000024");
			}
			if (coinInfo.Identity == csCoinInfo.CoinIdentityKind.NS)
			{
				text = csGameManager.GetString("SM000025");
			}
			if (coinInfo.Identity == csCoinInfo.CoinIdentityKind.FL)
			{
				text = csGameManager.GetString("SM000026");
			}
			if (coinInfo.Identity == csCoinInfo.CoinIdentityKind.DL)
			{
				text = csGameManager.GetString("SM000027");
			}

			// "@s" in the localized text becomes the price. The bird sprite uses the normal image
			// only for NR coins and the sale image for every other kind.
			_labelButtonPurchase.text = text.Replace("@s", coinInfo.Price.ToString());
			_spriteBird.spriteName = coinInfo.Identity == csCoinInfo.CoinIdentityKind.NR ? kSPRITENAME_BIRD_NORMAL : kSPRITENAME_BIRD_SALE;
		}

		// 再開メッセージ
		if (data.Status == DetectClearStatus.Reading)
		{
			// Continue text changes only for Reading and Unsolving; other statuses keep the text
			// from the previous open.
			_labelButtonContinue.text = csGameManager.GetString("SM000017");
			_labelButtonContinuePurchased.text = _labelButtonContinue.text;
		}
		else if (data.Status == DetectClearStatus.Unsolving)
		{
			_labelButtonContinue.text = csGameManager.GetString("SM000018");
			_labelButtonContinuePurchased.text = _labelButtonContinue.text;
		}

		// Stored after the buttons are set; the button handlers and the map page's purchase flow
		// read this stage.
		_stageData = data;

		// Fades the panel alpha from 0 to 1 over duration, after delay.
		iTweenManager.PlayWithHashTable(0f, 1f, duration, delay, "evUpdate", easeType.ToString(),
			iTween.LoopType.none, this.gameObject, "evEnd", this.gameObject);
	}

	/// <summary>
	/// クローズアニメの再生
	/// </summary>
	public void PlayCloseAnimation()
	{
		iTweenManager.PlayWithHashTable(1f, 0f, duration, delay, "evUpdate", easeType.ToString(),
			iTween.LoopType.none, this.gameObject, "evEnd", this.gameObject);
	}

	/// <summary>
	/// アルファ値のアップデート
	/// </summary>
	private void evUpdate(float v)
	{
		_panel.alpha = v;
	}

	private void evEnd()
	{
	}

	public void FadeInco()
	{
		// Starts only when the text is fully transparent, so presses during the fade or the hold
		// are ignored.
		if (_spriteBirdTxt.alpha == 0f)
			iTweenManager.PlayWithHashTable(0f, 1f, duration, delay, "evUpdateInco", easeType.ToString(),
				iTween.LoopType.none, this.gameObject, "evEndInco", this.gameObject);
	}

	/// <summary>
	/// アルファ値のアップデート
	/// </summary>
	private void evUpdateInco(float v)
	{
		_spriteBirdTxt.alpha = v;
	}

	private void evEndInco()
	{
		// After the fade-in reaches 1, alpha is set to 0.99 and a fade from 1 to 0 starts after a
		// 1.6 s delay; when that fade ends at 0 this check fails and the cycle stops.
		if (_spriteBirdTxt.alpha == 1f)
		{
			_spriteBirdTxt.alpha = 0.99f;
			iTweenManager.PlayWithHashTable(1f, 0f, duration, 1.6f, "evUpdateInco", easeType.ToString(),
				iTween.LoopType.none, this.gameObject, "evEndInco", this.gameObject);
		}
	}

	//----------------------------------------------------------------------------
	/// <summary>
	/// プレイ開始ボタンを押したとき
	/// </summary>
	public void OnPlayStart()
	{
		// When there is progress to resume, starting over opens a YES/NO popup and raises the
		// start event only from its callback. The YES label depends on IsPurchased.
		if (_isContinueEnabled)
		{
			// 記録消失のご報告
			string buttonYes = !_stageData.IsPurchased ? csGameManager.GetString("SM000023") : csGameManager.GetString("SM000028");

			csPopup.showPopupYESNO(string.Empty, csGameManager.GetString("SM000022"),
				buttonYes, (key) =>
				{
					if (_evPlayStart != null)
					{
						_evPlayStart(this, _stageData);
					}
				}, null);
		}
		else
		{
			if (_evPlayStart != null)
			{
				_evPlayStart(this, _stageData);
			}
		}
	}

	/// <summary>
	/// プレイ再開ボタンを押したとき
	/// </summary>
	public void OnPlayContinue()
	{
		if (_evPlayContinue != null)
		{
			_evPlayContinue(this, _stageData);
		}
	}

	/// <summary>
	/// 購入ボタンを押したとき
	/// </summary>
	public void OnPurchase()
	{
		if (_evPurchase != null)
		{
			_evPurchase(this, _stageData);
		}
	}

	public void OnInco()
	{
		FadeInco();
	}

	/// <summary>
	/// 閉じるボタンを押したとき
	/// </summary>
	public void OnClose()
	{
		PlayCloseAnimation();
	}

}
