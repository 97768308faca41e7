using UnityEngine;

/// <summary>
/// Popup that fills designer-placed anchor objects with option controls built at runtime from
/// shared prefabs.
/// </summary>
public class csDetect2OptionPopup : csMutableOptionPopup
{
    [SerializeField] GameObject _objRegistname = null;
    [SerializeField] GameObject _objAutoPlay = null;
    [SerializeField] GameObject _objPush = null;
    [SerializeField] GameObject _objBGM = null;
    [SerializeField] GameObject _objSE = null;


    public static csMutableOptionPopup GetPopupWithTitle(string title)
    {
        csDetect2OptionPopup handle = null;
        // Returns null when the prefab fails to load or lacks this component, so callers must
        // check the result.
        var asset = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), "Common/Option", "ThiefOptionPopup2");
        if (asset != null)
        {
            handle = asset.GetComponent<csDetect2OptionPopup>();
            if (handle != null)
            {
                handle.Init(title);
                // Starts almost collapsed, at 0.01 scale on x and y with z left at 1.
                handle.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            }
        }
        return handle;
    }

    /// <summary>
    /// Same as GetPopupWithTitle but loads the ThiefOptionPopup3 prefab.
    /// </summary>
    public static csMutableOptionPopup GetPopup3WithTitle(string title)
    {
        csDetect2OptionPopup handle = null;
        var asset = csAssistFunc.LoadTargetProjectPrefab(C.MAINROOT(), "Common/Option", "ThiefOptionPopup3");
        if (asset != null)
        {
            handle = asset.GetComponent<csDetect2OptionPopup>();
            if (handle != null)
            {
                handle.Init(title);
                handle.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            }
        }
        return handle;
    }

    private void Init(string title)
    {
        //オプション設定を表示する為の内部初期化処理。
        base.Init(title, 0);

        csGameInfo info = GM.GameInfo;

        // Each anchor is optional; a missing one just skips that control.
        if (_objRegistname != null)
        {
            // Clears placeholder or earlier children so a re-init leaves one control per anchor.
            foreach (Transform child in _objRegistname.transform)
            {
                Destroy(child.gameObject);
            }
            csMutableOptionButton button08 = csMutableOptionButton.GetOptionButton(csGameManager.GetString("CM000040"), delegate ()
                                                               {
                                                                   csRegistNamePopup.showPopup("RegistName", false);
                                                               });
            button08.name = "MutableOption08RegistNameButton";
            button08.transform.parent = _objRegistname.transform;
            button08.transform.localPosition = Vector3.zero;
        }


        if (_objAutoPlay != null)
        {
            foreach (Transform child in _objAutoPlay.transform)
            {
                Destroy(child.gameObject);
            }
            // The switch shows the inverse of the story "don't show" flag, so ON means auto-play
            // and toggling it stores the negation.
            csMutableOptionSwitch optionSwitch04 = csMutableOptionSwitch.GetOptionSwitch(csGameManager.GetString("CM000152"), !csStoryReadFilePopup.isDontShow(), delegate (bool isActive) { csStoryReadFilePopup.setDontShowTodayFlag(!isActive); });
            optionSwitch04.name = "MutableOption04AutoPlaySwitch";
            optionSwitch04.transform.parent = _objAutoPlay.transform;
            optionSwitch04.transform.localPosition = Vector3.zero;

        }


        if (_objPush != null)
        {
            foreach (Transform child in _objPush.transform)
            {
                Destroy(child.gameObject);
            }
            // Destroy only takes effect at frame end, so detaching now keeps the old children from
            // being seen under the anchor this frame.
            _objPush.transform.DetachChildren();
            // Starts from the stored push setting and sends the new value through
            // sendSetPushStatus on each toggle.
            csMutableOptionSwitch optionSwitch05 = csMutableOptionSwitch.GetOptionSwitch(csGameManager.GetString("CM000044"), info.Push, delegate (bool isActive) { sendSetPushStatus(isActive); });
            optionSwitch05.name = "MutableOption05VibeSwitch";
            optionSwitch05.transform.parent = _objPush.transform;
            optionSwitch05.transform.localPosition = Vector3.zero;
        }


        if (_objBGM != null)
        {
            foreach (Transform child in _objBGM.transform)
            {
                Destroy(child.gameObject);
            }
            _objBGM.transform.DetachChildren();
            // Slider changes are written straight back to GameInfo, with no confirm step.
            csMutableOptionSlider optionSlider01 = csMutableOptionSlider.GetOptionSlider(csGameManager.GetString("CM000041"), info.Bgm, delegate (float val) { info.Bgm = val; });
            optionSlider01.name = "MutableOption01BGMSlider";
            optionSlider01.transform.parent = _objBGM.transform;
            optionSlider01.transform.localPosition = Vector3.zero;
        }


        if (_objSE != null)
        {
            foreach (Transform child in _objSE.transform)
            {
                Destroy(child.gameObject);
            }
            _objSE.transform.DetachChildren();
            csMutableOptionSlider optionSlider02 = csMutableOptionSlider.GetOptionSlider(csGameManager.GetString("CM000042"), info.Se, delegate (float val) { info.Se = val; });
            optionSlider02.name = "MutableOption02SESlider";
            optionSlider02.transform.parent = _objSE.transform;
            optionSlider02.transform.localPosition = Vector3.zero;
        }
    }

}
