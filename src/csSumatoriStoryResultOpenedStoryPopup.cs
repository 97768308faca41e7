/*
 * Popup announcing a newly opened story. Show loads the prefab, fills its labels and images from
 * the given file data, and places its panel above the current foreground depth. The confirm button
 * raises OnComplete, and the cancel button calls te when it is set; each then calls OnBack.
 */
using UnityEngine;

/// <summary>
/// ストーリー解放ポップアップ
/// </summary>
public class csSumatoriStoryResultOpenedStoryPopup : csPopupComponentBase
{
	/// <summary>
	/// サムネイルテクスチャ
	/// </summary>
	[SerializeField, Header("Thumbnail")]
	private UITexture thumbnail;

	/// <summary>
	/// ジャンルテクスチャ
	/// </summary>
	[SerializeField]
	private UITexture genreTexture;

	/// <summary>
	/// タイトルラベル
	/// </summary>
	[SerializeField, Header("Label")]
	private UILabel titleLabel;

	/// <summary>
	/// メッセージラベル
	/// </summary>
	[SerializeField]
	private UILabel messageLabel;

	/// <summary>
	/// 完了時に発行する
	/// </summary>
	public System.Action OnComplete;

	/// <summary>
	/// キャンセルボタンを押された時のイベント
	/// </summary>
	public void OnPressedCancelButton()
	{
		if (te != null) {
			te();
		}

		OnBack();
	}


	/// <summary>
	/// 決定ボタンを押された時のイベント
	/// </summary>
	public void OnPressedConfirmButton()
	{
		if (OnComplete != null) {
			OnComplete();
		}
		OnBack();
	}

	/// <summary>
	/// インスタンス表示
	/// </summary>
	public static csSumatoriStoryResultOpenedStoryPopup Show(SumatoriFileData data)
	{
		var prefab = csAssistFunc.LoadTargetProjectPrefab<csSumatoriStoryResultOpenedStoryPopup>(C.MAINROOT(), "StoryResult", "StoryResultSumatoryOpenedStoryPopup");
		prefab.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		prefab.SetData(data);

		int sortOrder = csAssistFunc.getForegroundDepth();
		// The pre-increment puts the panel one above the foreground depth, so a depth of 5 gives
		// 6.
		prefab.GetComponent<UIPanel>().depth = ++sortOrder;
		return prefab;
	}

	/// <summary>
	/// データをセットする
	/// </summary>
	private void SetData(SumatoriFileData data)
	{
		titleLabel.text = data.StageSubTitle;
		messageLabel.text = data.Contents;

		// Both images are found from the stage title with a fixed prefix, genre first and card
		// second, while the subtitle and contents fill the labels.
		var path = "THUMB/result_as_genre_" + data.StageTitle;
		var tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);
		genreTexture.mainTexture = tex;

		path = "THUMB/result_as_card_" + data.StageTitle;
		tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);
		thumbnail.mainTexture = tex;

	}
}
