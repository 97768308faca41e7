/*
 * Shows the perfect-result screen. Init keeps the swap data's detect section. Start writes points
 * and level into labels, lays out thumbnails for newly unlocked stages, and opens a coin
 * recommendation popup when recommendation info is present. OnMoveHome fades out and moves to the
 * story map.
 */
using UnityEngine;

public class csStoryResultDetectPerfect : csStoryResultBase
{
	/// <summary>
	/// Slot indexes into _texOpenFiles: 0 to 2 form a three-stage row, 3 and 4 a two-stage pair,
	/// and 1 is also used for a single stage.
	/// </summary>
	private const int kSTAGE_LEFT = 0;
	private const int kSTAGE_CENTER = 1;
	private const int kSTAGE_RIGHT = 2;
	private const int kSTAGE_TWIN_LEFT = 3;
	private const int kSTAGE_TWIN_RIGHT = 4;

	[SerializeField] private UITexture[] _texOpenFiles;

	[SerializeField] private UILabel _labelAddPoint;
	[SerializeField] private UILabel _labelAllPoint;
	[SerializeField] private UILabel _labelLevel;

	[SerializeField] private GameObject _unlockObj;
	[SerializeField] private GameObject _noUnlock;

	private csStoryResultSwapData.Detect _data;

	#region MonoBehaviour
	protected override void Awake()
	{
		base.Awake();
	}
	protected override void Start()
	{
		base.Start();

		_labelAddPoint.text = csGameManager.GetString("RT000006").Replace("@d", _data.AddPT.ToString());
		_labelAllPoint.text = csGameManager.GetString("RT000007").Replace("@d", _data.CurPT.ToString());
		_labelLevel.text = csGameManager.GetString("RT000009").Replace("@d", _data.CurLevel.ToString());
		// An empty unlock list shows the no-unlock object instead of the thumbnails.
		if (_data.ResultStageList.Count == 0)
		{
			_noUnlock.SetActive(true);
			_unlockObj.SetActive(false);
		}
		else
		{
			_noUnlock.SetActive(false);
			_unlockObj.SetActive(true);
			// Lays out by count: one stage goes to the centre slot, two go to the twin slots (i +
			// 3 gives 3 and 4), and three go to slots 0 to 2. Any other count only writes a debug
			// log.
			if (_data.ResultStageList.Count == 1)
			{
				string path = "THUMB/" + _data.ResultStageList[0].Thumbnail;
				_texOpenFiles[kSTAGE_CENTER].mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);
			}
			else if (_data.ResultStageList.Count == 2)
			{
				for (int i = 0; i < 2; i++)
				{
					string path = "THUMB/" + _data.ResultStageList[i].Thumbnail;
					_texOpenFiles[i + 3].mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);
				}
			}
			else if (_data.ResultStageList.Count == 3)
			{
				for (int i = 0; i < 3; i++)
				{
					string path = "THUMB/" + _data.ResultStageList[i].Thumbnail;
					_texOpenFiles[i].mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);
				}
			}
			else
            {
                Debug.Log("!!!!!!over 3 stage!!!!!");
            }
		}

		GM.SoundMgr.playBGM("Project/Detect/Sound/bg_main");

        if (_data.RecommandInfo != null)
        {
            csRecommandCoinDetectPopup dialog = csRecommandCoinDetectPopup.createInstanceFromPrefab();

            //追加
            dialog.setData(_data.RecommandInfo, _data.StageID, "_99_END");
        }
    }
	#endregion

	#region Public
	public override void Init(csStoryResultSwapData data)
	{
		base.Init(data);

		// Start reads _data, so Init must run before Start.
		_data = data.DetectData;
	}
	#endregion

	#region UI
	public void OnMoveHome()
	{
		moveHome();
	}
	#endregion

	#region
	private void moveHome()
	{
		csMoveSceneAnimation.FadeOutAlpha((csMoveSceneAnimation anim) =>
		{
			csStoryMapDetectSwapData swap = new csStoryMapDetectSwapData(csGameManager.SceneState.TOPPAGE, 5, 0);
			GM.MoveScene(csGameManager.SceneState.STORY_MAP, swap);
		});
	}
	#endregion
}
