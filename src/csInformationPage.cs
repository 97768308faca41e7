/*
 * Information popup built from a prefab around a list of side status entries and closed with a
 * fade. createInstanceFromPrefab loads the prefab, stores the list through Init and lifts the
 * panel depth; Unity then calls Start, which passes the stored list to the person view. OnClose
 * notifies evInformationPage subscribers, then fades out, goes back and fades in again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// csInformationPage.cs
/// Description:インフォメーションページのコンポーネント
/// </summary>
public class csInformationPage : csFullSCComponentBase
{
	#region 定義

	/// <summary>
	/// イベントのimpl.
	/// </summary>
	/// <param name="page">Page.</param>
	public delegate void InformationPage(csInformationPage page);
	
	#endregion 定義

	#region フィールド

	/// <summary>
	/// インフォメーションページが閉じたときに呼ばれる.
	/// </summary>
	public event InformationPage evInformationPage;

	/// <summary>
	/// InformationPerson
	/// </summary>
	[SerializeField]
	private csInformationPerson _informationPerson;

	/// <summary>
	/// 表示するステータスの一覧.
	/// </summary>
	private List<ThiefSideMasterData> _sideStatusList;
	
	#endregion フィールド

	#region プロパティ

	/// <summary>
	/// ステータスリスト.
	/// </summary>
	public List<ThiefSideMasterData> SideStatusList
	{
		get { return _sideStatusList; }
	}

	#endregion プロパティ

	#region パブリックメソッド
	
	/// <summary>
	/// 生成する
	/// </summary>
	public static csInformationPage createInstanceFromPrefab(
		List<ThiefSideMasterData> sideStatusList)
	{
		csInformationPage component = csAssistFunc.LoadTargetProjectPrefab<csInformationPage>(
			C.MAINROOT(), string.Empty, "InformationPage");

		// Init runs here, before Unity calls Start, so Start already has the list to show.
		component.Init(sideStatusList);

		UIPanel panel = component.gameObject.GetComponent<UIPanel>();
		if(panel != null) {
			// One above the current foreground depth: a foreground of 10 gives this panel 11,
			// drawing it in front.
			int depth = csAssistFunc.getForegroundDepth();
			panel.depth = ++depth;
		}

		return component;
	}

	#endregion パブリックメソッド

	#region プライベートメソッド

	/// <summary>
	/// Start.
	/// </summary>
	void Start()
	{
		// フェードをうめておく.
		csMoveSceneAnimation.FadeInAlpha(null);

		_informationPerson.gameObject.SetActive(true);
		_informationPerson.ShowInformationPersion(_sideStatusList);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="sideStatusList">Side status list.</param>
	private void Init(List<ThiefSideMasterData> sideStatusList)
	{
		_sideStatusList = sideStatusList;
	}

	/// <summary>
	/// OnDestroy.
	/// </summary>
	void OnDestroy()
	{
		// Clears all subscribers so no handler is kept alive by a destroyed page.
		this.evInformationPage = null;
	}

	/// <summary>
	/// 終了時.
	/// </summary>
	public void OnClose()
	{
		// Subscribers are notified before the fade begins, while the page still exists.
		if(this.evInformationPage != null) {
			this.evInformationPage(this);
		}

		csMoveSceneAnimation.FadeOutAlpha(
			(anim)=>{
				// Runs after the fade-out: return, fade back in, then remove the finished
				// animation if one was passed.
				this.OnBack();
				csMoveSceneAnimation.FadeInAlpha(null);

				if(anim != null) {
					anim.Remove();
				}
			}
		);
	}

	#endregion プライベートメソッド
}
