using System;
using UnityEngine;

public class csMutableOptionPopup : csStoryMenuBase
{
	public delegate void OptionMenuFinished(csMutableOptionPopup menu);

	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private UIWidget _widgetGrid;

	[SerializeField]
	private UILabel _labelTitle;

	private csMutableOptionPopup.OptionMenuFinished _optionMenuFinished;

	public event csMutableOptionPopup.OptionMenuFinished evOptionMenuFinished
	{
		add
		{
			this._optionMenuFinished = (csMutableOptionPopup.OptionMenuFinished)Delegate.Combine(this._optionMenuFinished, value);
		}
		remove
		{
			this._optionMenuFinished = (csMutableOptionPopup.OptionMenuFinished)Delegate.Remove(this._optionMenuFinished, value);
		}
	}

	/// <summary>
	/// Builds the popup from the shared prefab and adds one row per bit set in itemKind. For
	/// example, 1|2|16 = 19 gives the BGM slider, the SE slider and the vibration switch. It
	/// returns null if the prefab or component is missing.
	/// </summary>
	public static csMutableOptionPopup GetPopupWithType(string title, int itemKind)
	{
		csMutableOptionPopup result = null;
		GameObject gameObject = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), "Common/Option", "MutableOptionPopup");
		if (gameObject != null)
		{
			result = gameObject.GetComponent<csMutableOptionPopup>();
			if (result != null)
			{
				result.Init(title, itemKind);
				// The popup starts almost invisible at 1% scale. Anything that shows it must scale
				// it back up.
				result.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
			}
		}
		return result;
	}

	protected override void Awake()
	{
		base.Awake();
		// Registers OnClose so that the Android back button closes the popup and saves just like
		// the close button does.
		SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(new Action(this.OnClose));
	}

	private void OnDestroy()
	{
		this._optionMenuFinished = null;
		if (SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null)
		{
			// A new delegate over the same target and method compares equal, so this removes the
			// one added in Awake.
			SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(new Action(this.OnClose));
		}
	}

	/// <summary>
	/// itemKind is a bit mask. The rows are added to the grid in bit order, from 1 (BGM) up to 128
	/// (register name). When itemKind is 0, no rows are added and the grid is left untouched.
	/// </summary>
	protected void Init(string title, int itemKind)
	{
		this._panel.depth = csAssistFunc.getForegroundDepth() + 1;
		this._labelTitle.text = title;
		csGameInfo gameInfo = GM.GameInfo;
		if ((itemKind & 1) != 0)
		{
			csMutableOptionSlider optionSlider = csMutableOptionSlider.GetOptionSlider(csGameManager.GetString("CM000041"), gameInfo.Bgm, delegate(float val)
			{
				gameInfo.Bgm = val;
			});
			optionSlider.name = "MutableOption01BGMSlider";
			this._grid.AddChild(optionSlider.transform);
		}
		if ((itemKind & 2) != 0)
		{
			csMutableOptionSlider optionSlider2 = csMutableOptionSlider.GetOptionSlider(csGameManager.GetString("CM000042"), gameInfo.Se, delegate(float val)
			{
				gameInfo.Se = val;
			});
			optionSlider2.name = "MutableOption02SESlider";
			this._grid.AddChild(optionSlider2.transform);
		}
		if ((itemKind & 4) != 0)
		{
			csMutableOptionSwitch optionSwitch = csMutableOptionSwitch.GetOptionSwitch(csGameManager.GetString("CM000045"), gameInfo.AutoUseTicket, delegate(bool isActive)
			{
				gameInfo.AutoUseTicket = isActive;
			});
			optionSwitch.name = "MutableOption03AutoTicketSwitch";
			this._grid.AddChild(optionSwitch.transform);
		}
		if ((itemKind & 8) != 0)
		{
			csMutableOptionSwitch optionSwitch2 = csMutableOptionSwitch.GetOptionSwitch(csGameManager.GetString("CM000050"), gameInfo.AutoPlay, delegate(bool isActive)
			{
				gameInfo.AutoPlay = isActive;
			});
			optionSwitch2.name = "MutableOption04AutoPlaySwitch";
			this._grid.AddChild(optionSwitch2.transform);
		}
		if ((itemKind & 16) != 0)
		{
			csMutableOptionSwitch optionSwitch3 = csMutableOptionSwitch.GetOptionSwitch(csGameManager.GetString("CM000043"), gameInfo.Vibe, delegate(bool isActive)
			{
				gameInfo.Vibe = isActive;
			});
			optionSwitch3.name = "MutableOption05VibeSwitch";
			this._grid.AddChild(optionSwitch3.transform);
		}
		if ((itemKind & 32) != 0)
		{
			csMutableOptionSwitch optionSwitch4 = csMutableOptionSwitch.GetOptionSwitch(csGameManager.GetString("CM000044"), gameInfo.Push, delegate(bool isActive)
			{
				gameInfo.Push = isActive;
				// Turning push on or off also reports the new state right away, not only when the
				// popup closes.
				this.sendSetPushStatus(isActive);
			});
			optionSwitch4.name = "MutableOption06PushSwitch";
			this._grid.AddChild(optionSwitch4.transform);
		}
		if ((itemKind & 64) != 0)
		{
			csMutableOptionSwitch optionSwitch5 = csMutableOptionSwitch.GetOptionSwitch(csGameManager.GetString("CM000052"), gameInfo.SkipON, delegate(bool isActive)
			{
				gameInfo.SkipON = isActive;
			});
			optionSwitch5.name = "MutableOption07SkipSwitch";
			this._grid.AddChild(optionSwitch5.transform);
		}
		if ((itemKind & 128) != 0)
		{
			csMutableOptionButton optionButton = csMutableOptionButton.GetOptionButton(csGameManager.GetString("CM000040"), delegate
			{
				csRegistNamePopup.showPopup("RegistName", false);
			});
			optionButton.name = "MutableOption08RegistNameButton";
			this._grid.AddChild(optionButton.transform);
		}
		// Splits the grid widget's height evenly between rows. This is integer division, so a
		// height of 400 with 3 rows gives a cell height of 133, and the leftover pixel goes
		// unused.
		if (this._grid != null && 0 < this._grid.GetChildList().size)
		{
			this._grid.cellHeight = (float)(this._widgetGrid.height / this._grid.GetChildList().size);
			this._grid.Reposition();
		}
	}

	/// <summary>
	/// The order is: save the volumes first, then resume the story, then notify listeners, and
	/// close last. This way listeners see settings that are already saved. Only Bgm and Se are
	/// passed to SaveSettingData. The switches write straight into GameInfo.
	/// </summary>
	public void OnClose()
	{
		GM.SaveSettingData(GM.GameInfo.Bgm, GM.GameInfo.Se);
		if (this._story != null)
		{
			this._story.evChangedOption(csStoryMenuBase.ToggleOption.IsPlay);
		}
		if (this._optionMenuFinished != null)
		{
			this._optionMenuFinished(this);
		}
		base.OnBack();
	}
}
