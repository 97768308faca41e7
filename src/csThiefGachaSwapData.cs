/*
 * Carries three gacha counts, fixed at construction, into the next scene along with a status-API
 * flag that the receiving scene can read or change.
 */
using UnityEngine;

public class csThiefGachaSwapData : csSceneSwapData
{
	private int		_gachaLoginCnt;
	private int		_gachaStardustCnt;
	private int		_gachaMissionCnt;
	private bool	_isNeedCallStatusApi;

	#region Methods
	public csThiefGachaSwapData(csGameManager.SceneState prev, byte initType, byte prevInitType, int login, int stardust, int mission) : base(prev, initType, prevInitType)
	{
		_gachaLoginCnt		= login;
		_gachaStardustCnt	= stardust;
		_gachaMissionCnt	= mission;
	}
	#endregion Methods


	#region Properties
	public int GachaLoginCnt
	{
		get{ return _gachaLoginCnt; }
	}

	public int GachaStardustCnt
	{
		get{ return _gachaStardustCnt; }
	}

	public int GachaMissionCnt
	{
		get{ return _gachaMissionCnt; }
	}

	/// <summary>
	/// Starts false because the constructor does not set it; only this setter changes it.
	/// </summary>
	public bool isNeedCallStatusApi 
	{
		get { return _isNeedCallStatusApi; } 
		set { _isNeedCallStatusApi = value; }
	}
	#endregion Properties
}
