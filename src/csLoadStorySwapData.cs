/*
 * Carries story-loading parameters into the next scene on top of the base scene-swap fields. The
 * constructor fixes the previous scene, the init types and the master id. The flags start false
 * and the HP count starts at zero; the set methods fill them in later. MoneyReadySwapData can also
 * hold the ready-scene data alongside.
 */
using UnityEngine;

public class csLoadStorySwapData : csSceneSwapData
{
	private csReadyStorySwapData _moneyReadySwapData;

	private string	_sceMasterId = string.Empty;

	private bool	_isHead;
	private string	_sioriNo = string.Empty;

	private bool	_isUsedTicket;
	private int		_usedHp;
	private bool	_isNetabare;
	private bool 	_isFromStoryMap;

	#region Methods
	public csLoadStorySwapData ( csGameManager.SceneState prev, byte initType, byte prevInitType, string masterId ) : base ( prev, initType, prevInitType )
	{
		_sceMasterId = masterId;
	}
	#endregion Methods

	#region Properties
	public csReadyStorySwapData MoneyReadySwapData
	{
		get { return _moneyReadySwapData; }
		set { _moneyReadySwapData = value; }
	}

	public string SceMasterId
	{
		get{ return _sceMasterId; }
	}

	public bool IsHead
	{
		get{ return _isHead; }
	}

	public string SioriNo
	{
		get{ return _sioriNo; }
	}

	public bool IsUsedHPTicket
	{
		get{ return _isUsedTicket; }
	}

	public int UsedHp
	{
		get{ return _usedHp; }
	}

	public bool IsNetabare
	{
		get{ return _isNetabare; }
	}

	public bool IsFromStoryMap
	{
		get{ return _isFromStoryMap; }
	}
	#endregion Properties

	public void setDetectData ( bool isHead )
	{
		_isHead	= isHead;
	}

	/// <summary>
	/// Overwrites the ticket flag that setUseTicketFlag also writes, so whichever runs last wins,
	/// and leaves UsedHp unchanged.
	/// </summary>
	public void setData ( bool isUsedTicket, bool isNetabare )
	{
		_isUsedTicket	= isUsedTicket;
		_isNetabare		= isNetabare;
	}

	public void setThiefFromSceneData( bool isFromStoryMap )
	{
		_isFromStoryMap	= isFromStoryMap;
	}
	
	/// <summary>
	/// Only setter for UsedHp; needHp is stored as given.
	/// </summary>
	public void setUseTicketFlag(bool isUsedTicket, int needHp)
	{
		_isUsedTicket = isUsedTicket;
		_usedHp = needHp;
	}
}
