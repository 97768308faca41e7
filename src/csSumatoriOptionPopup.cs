using System;
using UnityEngine;

/// <summary>
/// A variant with a fixed layout. Each row is placed into a slot object from the prefab instead of
/// being stacked in the grid. If a slot is not assigned, that row is skipped.
/// </summary>
public class csSumatoriOptionPopup : csMutableOptionPopup
{
	[SerializeField]
	private GameObject _objRegistname;

	[SerializeField]
	private GameObject _objAutoUseTicket;

	[SerializeField]
	private GameObject _objAutoPlay;

	[SerializeField]
	private GameObject _objVibe;

	[SerializeField]
	private GameObject _objPush;

	[SerializeField]
	private GameObject _objBGM;

	[SerializeField]
	private GameObject _objSE;

	[SerializeField]
	private GameObject _objPlaySpeed;

	public static csMutableOptionPopup GetPopupWithTitle(string title)
	{
		csSumatoriOptionPopup result = null;
		GameObject gameObject = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), "Common/Option", "SumatoriOptionPopup2");
		if (gameObject != null)
		{
			result = gameObject.GetComponent<csSumatoriOptionPopup>();
			if (result != null)
			{
				result.Init(title);
				result.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
			}
		}
		return result;
	}

	public static csMutableOptionPopup GetPopup3WithTitle(string title)
	{
		csSumatoriOptionPopup result = null;
		GameObject gameObject = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), "Common/Option", "ThiefOptionPopup3");
		if (gameObject != null)
		{
			result = gameObject.GetComponent<csSumatoriOptionPopup>();
			if (result != null)
			{
				result.Init(title);
				result.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
			}
		}
		return result;
	}

	/// <summary>
	/// Passes 0 to the base Init, so the base title, depth and back-button setup still run, but no
	/// grid rows are created.
	/// </summary>
	private void Init(string title)
	{
		base.Init(title, 0);
		csGameInfo gameInfo = GM.GameInfo;
		if (this._objPlaySpeed != null)
		{
			// Clears any placeholder content in the slot before adding the generated buttons.
			foreach (Transform tf in this._objPlaySpeed.transform)
			{
				UnityEngine.Object.Destroy(tf.gameObject);
			}
			csMutableOptionTextureButton buttonFast = csMutableOptionTextureButton.GetOptionButton(csAssistFunc.LoadResTexTargetProject("Image/Option/setting_btn_faston"), csAssistFunc.LoadResTexTargetProject("Image/Option/setting_btn_fastoff"), null);
			csMutableOptionTextureButton buttonNormal = csMutableOptionTextureButton.GetOptionButton(csAssistFunc.LoadResTexTargetProject("Image/Option/setting_btn_normalon"), csAssistFunc.LoadResTexTargetProject("Image/Option/setting_btn_normaloff"), null);
			csMutableOptionTextureButton buttonSlow = csMutableOptionTextureButton.GetOptionButton(csAssistFunc.LoadResTexTargetProject("Image/Option/setting_btn_slowon"), csAssistFunc.LoadResTexTargetProject("Image/Option/setting_btn_slowoff"), null);
			buttonFast.transform.parent = this._objPlaySpeed.transform;
			buttonFast.transform.localPosition = new Vector3(332f, 0f, 0f);
			buttonFast.setMakePixelPerfect();
			buttonNormal.transform.parent = this._objPlaySpeed.transform;
			buttonNormal.transform.localPosition = new Vector3(214f, 0f, 0f);
			buttonNormal.setMakePixelPerfect();
			buttonSlow.transform.parent = this._objPlaySpeed.transform;
			buttonSlow.transform.localPosition = new Vector3(95f, 1f, 0f);
			buttonSlow.setMakePixelPerfect();
			// The three buttons act as a radio group. Choosing one disables it and enables the
			// other two. PlaySpeed is true only for Fast.
			buttonFast.evOptionButton += delegate()
			{
				C.GM().GameInfo.StoryPlaySpeed = StoryPlaySpeedType.Fast;
				C.GM().GameInfo.PlaySpeed = true;
				buttonFast.setBtnEnable(false);
				buttonNormal.setBtnEnable(true);
				buttonSlow.setBtnEnable(true);
			};
			buttonNormal.evOptionButton += delegate()
			{
				C.GM().GameInfo.StoryPlaySpeed = StoryPlaySpeedType.Normal;
				C.GM().GameInfo.PlaySpeed = false;
				buttonFast.setBtnEnable(true);
				buttonNormal.setBtnEnable(false);
				buttonSlow.setBtnEnable(true);
			};
			buttonSlow.evOptionButton += delegate()
			{
				C.GM().GameInfo.StoryPlaySpeed = StoryPlaySpeedType.Slow;
				C.GM().GameInfo.PlaySpeed = false;
				buttonFast.setBtnEnable(true);
				buttonNormal.setBtnEnable(true);
				buttonSlow.setBtnEnable(false);
			};
			// If the saved speed is none of the three values, all three buttons stay selectable.
			if (C.GM().GameInfo.StoryPlaySpeed == StoryPlaySpeedType.Fast)
			{
				buttonFast.setBtnEnable(false);
			}
			if (C.GM().GameInfo.StoryPlaySpeed == StoryPlaySpeedType.Normal)
			{
				buttonNormal.setBtnEnable(false);
			}
			if (C.GM().GameInfo.StoryPlaySpeed == StoryPlaySpeedType.Slow)
			{
				buttonSlow.setBtnEnable(false);
			}
		}
		if (this._objAutoPlay != null)
		{
			foreach (Transform tf2 in this._objAutoPlay.transform)
			{
				UnityEngine.Object.Destroy(tf2.gameObject);
			}
			// This switch is tied to the read-file popup's "don't show" flag rather than to
			// GameInfo.AutoPlay. The value is inverted both when shown and when saved.
			csMutableOptionSwitch optionSwitch = csMutableOptionSwitch.GetOptionSwitch(csGameManager.GetString("CM000050"), !csStoryReadFilePopup.isDontShow(), delegate(bool isActive)
			{
				csStoryReadFilePopup.setDontShowTodayFlag(!isActive);
			});
			optionSwitch.name = "MutableOption04AutoPlaySwitch";
			optionSwitch.transform.parent = this._objAutoPlay.transform;
			optionSwitch.transform.localPosition = Vector3.zero;
			optionSwitch.LabelTitle.spacingX = 0;
			optionSwitch.LabelTitle.transform.localPosition = new Vector3(-54.7f, 0f, 0f);
		}
		if (this._objAutoUseTicket != null)
		{
			foreach (Transform tf3 in this._objAutoUseTicket.transform)
			{
				UnityEngine.Object.Destroy(tf3.gameObject);
			}
			// Destroy only takes effect at the end of the frame. Detaching the children removes
			// the old ones from the slot at once, so they are no longer counted among the new
			// row's siblings.
			this._objAutoUseTicket.transform.DetachChildren();
			csMutableOptionSwitch optionSwitch2 = csMutableOptionSwitch.GetOptionSwitch(csGameManager.GetString("CM000045"), gameInfo.AutoUseTicket, delegate(bool isActive)
			{
				gameInfo.AutoUseTicket = isActive;
			});
			optionSwitch2.name = "MutableOption04AutoUseTicketSwitch";
			optionSwitch2.transform.parent = this._objAutoUseTicket.transform;
			optionSwitch2.transform.localPosition = Vector3.zero;
			// The label offsets and spacing here are tuned by hand to this prefab's layout. They
			// need adjusting if the slot artwork changes.
			optionSwitch2.LabelTitle.spacingX = -3;
			optionSwitch2.LabelTitle.transform.localPosition = new Vector3(-138f, 0f, 0f);
		}
		if (this._objVibe != null)
		{
			foreach (Transform tf4 in this._objVibe.transform)
			{
				UnityEngine.Object.Destroy(tf4.gameObject);
			}
			this._objVibe.transform.DetachChildren();
			csMutableOptionSwitch optionSwitch3 = csMutableOptionSwitch.GetOptionSwitch(csGameManager.GetString("CM000043"), gameInfo.Vibe, delegate(bool isActive)
			{
				gameInfo.Vibe = isActive;
			});
			optionSwitch3.name = "MutableOption05VibeSwitch";
			optionSwitch3.transform.parent = this._objVibe.transform;
			optionSwitch3.transform.localPosition = Vector3.zero;
			optionSwitch3.LabelTitle.transform.localPosition = new Vector3(-55f, 0f, 0f);
		}
		if (this._objBGM != null)
		{
			foreach (Transform tf5 in this._objBGM.transform)
			{
				UnityEngine.Object.Destroy(tf5.gameObject);
			}
			this._objBGM.transform.DetachChildren();
			csMutableOptionSlider optionSlider = csMutableOptionSlider.GetOptionSlider(csGameManager.GetString("CM000041"), gameInfo.Bgm, delegate(float val)
			{
				gameInfo.Bgm = val;
			});
			optionSlider.name = "MutableOption01BGMSlider";
			optionSlider.transform.parent = this._objBGM.transform;
			optionSlider.transform.localPosition = Vector3.zero;
			// Both sliders use the same label position, font size and spacing so that the BGM and
			// SE rows line up.
			optionSlider.LabelTitle.transform.localPosition = new Vector3(-327.6f, -2f, 0f);
			optionSlider.LabelTitle.fontSize = 26;
			optionSlider.LabelTitle.spacingX = 0;
		}
		if (this._objSE != null)
		{
			foreach (Transform tf6 in this._objSE.transform)
			{
				UnityEngine.Object.Destroy(tf6.gameObject);
			}
			this._objSE.transform.DetachChildren();
			csMutableOptionSlider optionSlider2 = csMutableOptionSlider.GetOptionSlider(csGameManager.GetString("CM000042"), gameInfo.Se, delegate(float val)
			{
				gameInfo.Se = val;
			});
			optionSlider2.name = "MutableOption02SESlider";
			optionSlider2.transform.parent = this._objSE.transform;
			optionSlider2.transform.localPosition = Vector3.zero;
			optionSlider2.LabelTitle.transform.localPosition = new Vector3(-327.6f, -2f, 0f);
			optionSlider2.LabelTitle.fontSize = 26;
			optionSlider2.LabelTitle.spacingX = 0;
		}
	}
}
