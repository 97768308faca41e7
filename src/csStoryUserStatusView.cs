/*
 * Holds the story screen's status widgets (doubt orbs, next scenario, title, HP recovery counter,
 * option menus and progress bar) and refreshes, shows and hides them as one group. Start takes the
 * UIPanel from its own GameObject, gives the story to whichever option menus are assigned, then
 * calls CommitView to refresh the widgets. ShowStatusView and HideStatusView fade the panel
 * through an iTween that calls evUpdate on each step. evUpdate also fades the money menu's panel
 * and switches the menu objects on only at full opacity. The header handlers open a shop
 * confirmation popup or run the HP repair flow.
 */
using System.Text;
using UnityEngine;
using DG.Tweening;

public class csStoryUserStatusView : MonoBehaviour
{
    /// <summary>
    /// Cached game manager, filled on first use of GM.
    /// </summary>
    private csGameManager _gm;
    public csGameManager GM
    {
        get
        {
            // If the lookup returns null, nothing is cached and the lookup runs again on the next
            // access.
            if (_gm == null) _gm = csGameManager.ShareInstance<csGameManager>();
            return _gm;
        }
    }

    [SerializeField]
    private UIPanel _panel;

    public UIPanel Panel
    {
        get { return _panel; }
    }

    [SerializeField]
    private csStory _story;
    public csStory Story
    {
        get { return _story; }
        set { _story = value; }
    }

    [SerializeField]
    private csStoryDoubtOrbs _doubtOrbs;
    public csStoryDoubtOrbs DoubtOrbs
    {
        get { return _doubtOrbs; }
    }

    [SerializeField]
    private csStoryDoubtGlass _doubtGlass;
    public csStoryDoubtGlass DoubtGlass
    {
        get { return _doubtGlass;}
    }

    [SerializeField]
    private csStoryTicket _ticket;
    public csStoryTicket Ticket
    {
        get { return _ticket; }
    }

    [SerializeField]
    private csStoryNextScenario _nextScenario;
    public csStoryNextScenario NextScenario
    {
        get { return _nextScenario; }
    }

    [SerializeField]
    private csStorySioriMenu _sioriMenu;
    public csStorySioriMenu SioriMenu
    {
        get { return _sioriMenu; }
    }

    [SerializeField]
    private csStoryTitle _title;
    public csStoryTitle Title
    {
        get { return _title; }
    }

    [SerializeField]
    private GameObject _objDoubtLabel;
    [SerializeField]
    private UILabel _labelStageSubTitle;
    [SerializeField]
    private UILabel _labelSceneSubTitle;
    [SerializeField]
    private UILabel _labelSeasonNum;

    [SerializeField]
    private csStoryMenuBase _optionMenu;
    public csStoryMenuBase OptionMenu
    {
        get { return _optionMenu; }
    }

    [SerializeField]
    private csStoryMenuMoney _optionMoneyMenu;
    public csStoryMenuMoney OptionMoneyMenu
    {
        get { return _optionMoneyMenu; }
    }

    [SerializeField]
    private csStoryHPLabelCount _labelHPCount;

    [SerializeField]
    private GameObject[] _objMenuObjs;

    public bool IsOptionOpened
    {
        get
        {
            // The money menu takes precedence: when it is assigned, its state is returned even if
            // _optionMenu is also set. The result is false when neither menu is assigned.
            if (_optionMoneyMenu != null)
                return _optionMoneyMenu.IsOpen;
            else if (_optionMenu != null)
                return _optionMenu.IsOpen;
            return false;
        }
    }

    [SerializeField]
    private csStoryThiefPlayProgressBar _progressBar;
    public csStoryThiefPlayProgressBar ProgressBar
    {
        get
        {
            return _progressBar;
        }
    }

    void Start()
    {
        // This replaces the serialized panel with the UIPanel on this GameObject. ShowStatusView,
        // HideStatusView and evUpdate dereference _panel without a check, so they depend on it
        // being set here.
        _panel = this.gameObject.GetComponent<UIPanel>();

        if (_optionMenu != null)
        {
            // The story is handed to the menus before CommitView runs, so the menus already have
            // it when the first refresh happens.
            _optionMenu._story = _story;
        }
        if (_optionMoneyMenu != null) 
        {
            _optionMoneyMenu._story = _story;
        }

        CommitView();
    }

    /// <summary>
    /// Every widget is optional and is skipped when unassigned. This is called from Start and again
    /// after a successful HP repair.
    /// </summary>
    public void CommitView()
    {
        if (_doubtOrbs != null)
        {
            _doubtOrbs.CommitView();
        }
        if (_nextScenario != null)
        {
            _nextScenario.commitView();
        }
        if (_title != null)
        {
            _title.ResetTitle();
        }

        if (_objDoubtLabel != null)
        {
        }

        if (_labelHPCount != null)
        {
            // The counter first gets the next HP recovery time from the game status and then has
            // its label state reset.
            _labelHPCount.setTargetTime(GM.GameInfo.StatusInfo.NextHPRecoveryDateTime);
            _labelHPCount.resetLabelStats();
        }
    }

    /// <summary>
    /// In the THIEF project the stage label shows StageTitle only for side stories and is hidden
    /// otherwise. Other projects show StageSubTitle. The season label is updated only in THIEF.
    /// Labels hidden here are never switched back on by this method.
    /// </summary>
    public void resetTitles()
    {
        if (_labelStageSubTitle != null)
        {
            if (C.kPROJECT == C.PROJECT.THIEF)
            {
                if(Story.StorySceneType == StoryType.SIDESTORY)
                {
                    _labelStageSubTitle.text = GM.GameInfo.CurrentStoryInfo.StageTitle;
                }
                else
                {
                    _labelStageSubTitle.gameObject.SetActive(false);
                }
            }
            else
            {
                _labelStageSubTitle.text = GM.GameInfo.CurrentStoryInfo.StageSubTitle;
            }
        }
        if (_labelSceneSubTitle != null)
        {
            _labelSceneSubTitle.text = GM.GameInfo.CurrentStoryInfo.SceneSubTitle;
        }
        if (_labelSeasonNum != null && C.kPROJECT == C.PROJECT.THIEF)
        {
            if(Story.StorySceneType == StoryType.SIDESTORY)
            {
                _labelSeasonNum.gameObject.SetActive(false);
            }
            else
            {
                // For example, an empty or null season string hides the label rather than showing
                // a blank one.
                string seaseonNum = GM.GameInfo.CurrentStoryInfo.ThiefSeasonStage;
                if (!string.IsNullOrEmpty(seaseonNum))
                {
                    _labelSeasonNum.text = seaseonNum;
                }
                else
                {
                    _labelSeasonNum.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Both progress bar calls do nothing when no bar is assigned.
    /// </summary>
    public void PlayProgressBar()
    {
        if (_progressBar != null)
        {
            _progressBar.Play();
        }
    }

    public void PauseProgressBar()
    {
        if (_progressBar != null)
        {
            _progressBar.Pause();
        }
    }

    /// <summary>
    /// Opens a YES/NO popup with the text CM000066. YES calls the story's OnShop, and NO does
    /// nothing.
    /// </summary>
    public void OnHeaderShop()
    {
        csPopup.PopupActionYes actionYes = delegate(string keyStr)
        {
            _story.OnShop();
        };
        csPopup.PopupActionNo actionNo = delegate(string keyStr)
        {
            // none
        };
        csPopup.showFitPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("CM000066"), actionYes, actionNo, csGameManager.GetString("CM000058"), null);
    }

    public void OnHeaderRepairHp()
    {
        // Nothing happens when the story reports that update actions are disabled.
        if (_story.checkUpdateActionEnable() == false)
        {
            return;
        }

        // The first callback refreshes the status widgets. The second callback leaves for the shop
        // scene, with swap data that names STORY_MAP as the scene.
        GameHandlerMoney.repairHp(true, 
        delegate ()
        {
            CommitView();
        },
        delegate ()
        {
            // Shopシーンに遷移する.
            csStoryMapMoneySwapData data = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, 0, 5);
            GM.MoveScene(csGameManager.SceneState.SHOP, data);
        });
    }

    public void ShowStatusView(bool isAnimation)
    {
        // Does nothing when the alpha is already exactly 1.
        if (_panel.alpha != 1.0f)
        {
            if(isAnimation)
            {
                // Snapping to 0 first means the fade always starts from transparent. For example,
                // a panel at alpha 0.5 jumps to 0 and then tweens to 1 over 0.4 seconds with
                // easeInOutQuad.
                evUpdate(0.0f);
                iTweenManager.PlayWithHashTable(
                    "StatusView",
                    0.0f,
                    1.0f,
                    0.4f,
                    0.0f,
                    "evUpdate",
                    iTween.EaseType.easeInOutQuad.ToString(),
                    iTween.LoopType.none,
                    this.gameObject,
                    "evEnd",
                    this.gameObject
                );
            }
            else
            {
                evUpdate(1.0f);
            }
        }
    }

    public void HideStatusView(bool isAnimation)
    {
        // Mirrors ShowStatusView. The alpha snaps to 1 and then tweens to 0 over 0.4 seconds,
        // unless it is already 0.
        if (_panel.alpha != 0.0f)
        {
            if (isAnimation)
            {
                evUpdate(1.0f);
                iTweenManager.PlayWithHashTable(
                    "StatusView",
                    1.0f,
                    0.0f,
                    0.4f,
                    0.0f,
                    "evUpdate",
                    iTween.EaseType.easeInOutQuad.ToString(),
                    iTween.LoopType.none,
                    this.gameObject,
                    "evEnd",
                    this.gameObject
                );
            }
            else
            {
                evUpdate(0.0f);
            }
        }
    }

    private void evUpdate(float v)
    {
        // The money menu panel receives the same alpha, so both fade together.
        _panel.alpha = v;

        if (_optionMoneyMenu != null)
        {
            UIPanel panel = _optionMoneyMenu.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.alpha = v;
            }
        }

        if (_objMenuObjs != null)
        {
            bool isActive = false;
            // The menu objects are active only at v >= 1. During a fade-in they stay off until the
            // final step at 1.0, and during a fade-out they turn off at the first value below 1
            // (for example, 0.99).
            if(v >= 1.0f)
            {
                isActive = true;
            }

            foreach (GameObject obj in _objMenuObjs)
            {
                // Entries are used without a null check, so every slot in the array must be
                // assigned.
                obj.SetActive(isActive);
            }
        }
    }

    private void evEnd()
    {
    }
}
