using UnityEngine;

/// <summary>
/// 怪盗調査の初回読み込み時のページ.
/// </summary>
public class csReadyStoryKaitouInvestigation : csFullSCComponentBase
{

}
