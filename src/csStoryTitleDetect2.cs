/*
 * Full-screen title card shown at the start of a detective scenario part. Show loads the prefab
 * under the main root, stores the scenario data and draws the card one above the foreground popup
 * depth. Start then picks the background sprite and two text sprites by part type and plays the
 * animation. When no title applies, it closes the card at once instead.
 */
using UnityEngine;

public class csStoryTitleDetect2 : csFullSCComponentBase {
	[SerializeField]
	private Animation _anim = null;

	[SerializeField]
	private UISprite _spriteBottomBg = null;

	[SerializeField]
	private UISprite _spriteTopText = null;

	[SerializeField]
	private UISprite _spriteBottomText = null;

	private csStoryDatasDetect _info;
	
	public static void Show(csStoryDatasDetect info)
	{
		csStoryTitleDetect2 popup = csAssistFunc.LoadTargetProjectPrefab<csStoryTitleDetect2>(C.MAINROOT(), "Story", "StoryTitleDetect2");
		popup.gameObject.transform.localScale = Vector3.one;
		if (popup != null)
		{
			popup._info = info;
			UIPanel popupPanel = popup.GetComponent<UIPanel>();
			// One above the current foreground popup depth puts the card in front of any open
			// popup.
			popupPanel.depth = csPopup.getForegroundDepth() + 1;
		}
	}

	//////// 初期化 //////////
	protected override void Start () {
		base.Start();

		// Defaults to true, so when no info was stored the prefab's sprites are kept and the
		// animation still plays.
		bool isAnimation = true;

		if (this._info != null) {
			// A title shows only when this is a part start and the read-file popup's don't-show
			// check returns false. Otherwise the card closes through OnBack without animating.
			if (this._info.IsPartStartFlag && !csStoryReadFilePopup.isDontShow()) {
	
				switch (this._info.DetectScenePartType) {
				case DetectScenarioType.Request:
					this._spriteBottomBg.spriteName = "story_title_under";
					this._spriteTopText.spriteName = "text_jptitle_01";
					this._spriteBottomText.spriteName = "text_englishgtitle_01";
					break;
				case DetectScenarioType.Investigate:
					this._spriteBottomBg.spriteName = "story_title_under";
					this._spriteTopText.spriteName = "text_jptitle_02";
					this._spriteBottomText.spriteName = "text_englishgtitle_02";
					break;
				case DetectScenarioType.SecondInvestigate:
					this._spriteBottomBg.spriteName = "story_title_under";
					this._spriteTopText.spriteName = "text_jptitle_03";
					this._spriteBottomText.spriteName = "text_englishgtitle_03";
					break;
				case DetectScenarioType.Reinvestigate:
					this._spriteBottomBg.spriteName = "story_title_under";
					this._spriteTopText.spriteName = "text_jptitle_04";
					this._spriteBottomText.spriteName = "text_englishgtitle_04";
					break;
				// Both ending types share the fifth title set. Preview uses the trailer set with
				// its own background.
				case DetectScenarioType.Ending:
				case DetectScenarioType.AnotherEnding:
					this._spriteBottomBg.spriteName = "story_title_under";
					this._spriteTopText.spriteName = "text_jptitle_05";
					this._spriteBottomText.spriteName = "text_englishgtitle_05";
					break;
				case DetectScenarioType.Preview:
					this._spriteBottomBg.spriteName = "story_trailer_under";
					this._spriteTopText.spriteName = "text_jptitle_trailer";
					this._spriteBottomText.spriteName = "text_englishgtitle_trailer";
					break;
				// Another-story parts and any unlisted type get no title and close immediately.
				case DetectScenarioType.AnotherStory:
				default:
					isAnimation = false;
					this.CloseTitleAnimation();
					break;
				}
			}
			else {
				isAnimation = false;
				this.CloseTitleAnimation();
			}
		}

		if (this._anim != null) {
			if (isAnimation) {
				this._anim.Play();
			}
		}
	}

	public void CloseTitleAnimation()
	{
		this.OnBack();
	}
}
