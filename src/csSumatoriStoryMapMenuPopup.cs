/*
 * Drives the Sumatori map menu, where each button closes the menu before opening its page. The
 * only exception is options, which opens on top of the menu. Show loads the popup above the
 * foreground and stores the close callback. Awake hooks the back key to OnClose, and OnDestroy
 * removes that hook. OnClose runs the callback at most once and then closes the popup.
 */
using System;
using UnityEngine;

/// <summary>
/// The Sumatori map menu: info room, character profile, shop, help and options. onClosed runs
/// when the menu closes.
/// </summary>
public class csSumatoriStoryMapMenuPopup : csPopupComponentBase
{
	/// <summary>
	/// A bit mask passed to csMutableOptionPopup; 1|2|8|16|32|64 adds up to 123.
	/// </summary>
	private const int kOPTION_ITEMS = 1 | 2 | 8 | 16 | 32 | 64;

	private Action _onClosed;

	public static csSumatoriStoryMapMenuPopup Show(Action onClosed = null)
	{
		csSumatoriStoryMapMenuPopup popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriStoryMapMenuPopup>(C.MAINROOT(), "StoryMap", "SumatoriStoryMapMenuPopup");
		UIPanel panel = popup.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = csAssistFunc.getForegroundDepth() + 1;
		}
		// This is set after the prefab is loaded, so it is not yet available when Awake runs.
		popup._onClosed = onClosed;
		return popup;
	}

	protected override void Awake()
	{
		base.Awake();
		// The back key closes the menu as its close button does.
		SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(OnClose);
	}

	private void OnDestroy()
	{
		// The hook is removed only when the back-button singleton still exists.
		if (SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null)
		{
			SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(OnClose);
		}
	}

	public void OnInfoRoom()
	{
		OnClose();
		csSumatoriInfoRoomPage.Show();
	}

	public void OnProfile()
	{
		OnClose();
		csSumatoriCharacterProfilePage.show(null);
	}

	public void OnShop()
	{
		OnClose();
		csSumatoriShopPage.ShowCoin();
	}

	public void OnHelp()
	{
		OnClose();
		GM.MoveScene(csGameManager.SceneState.HELP, new csSceneSwapData(GM.eSceneState, 0, 0));
	}

	public void OnOption()
	{
		// The menu stays open under the option popup.
		csMutableOptionPopup.GetPopupWithType(csGameManager.GetString("CM000113"), kOPTION_ITEMS);
	}

	protected override void MasterOnClose(GameObject go)
	{
		OnClose();
	}

	public void OnClose()
	{
		if (_onClosed != null)
		{
			_onClosed();
			// Clearing the callback keeps it from running twice when the back key and the close
			// button both reach OnClose.
			_onClosed = null;
		}
		OnBack();
	}
}
