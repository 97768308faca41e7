/*
 * Holds the text and image names for one coin recommendation message, in two shapes chosen by
 * constructor. One takes the playing and next titles plus a special coin id. The other takes a
 * congratulation title plus a received sale or coin id. Fields the chosen constructor does not
 * take stay null, and both item counts stay zero until setItemCountStatus stores them.
 */
using UnityEngine;

public class csRecommandCoinDetectInfo{
	private string
		_infoId,
		_titlePlaying,
		_titleNext,
		_message,
		_imgNameChar,
		_specialCoinId,
		_geSaleId,
		_getCoinId,
		_titleCongratulation,
		_imgNameBanner;

	private int
		_getItemPrevCount,
		_getItemCurrentCount;

	public csRecommandCoinDetectInfo(string infoId, string titlePlaying, string titleNext, string message, string imgNameChar, string specialCoinId, string imgNameBanner)
	{
		_infoId 		= infoId;
		_titlePlaying 	= titlePlaying;
		_titleNext		= titleNext;
		_message		= message;
		_imgNameChar	= imgNameChar;
		_specialCoinId 	= specialCoinId;
		_imgNameBanner	= imgNameBanner;
	}

	/// <summary>
	/// The single id goes to exactly one slot: with isItemCoin true it becomes GetCoinId and
	/// GetSaleId is null; with false it becomes GetSaleId and GetCoinId is null.
	/// </summary>
	public csRecommandCoinDetectInfo(string infoId, string titleCongratulation, string message, string imgNameChar, string getSaleId, bool isItemCoin, string imgNameBanner)
	{
		_infoId 				= infoId;
		_titleCongratulation 	= titleCongratulation;
		_message				= message;
		_imgNameChar			= imgNameChar;
		_geSaleId  				= isItemCoin ? null : getSaleId;
		_getCoinId				= isItemCoin ? getSaleId : null;
		_imgNameBanner			= imgNameBanner;
	}


	#region Properties

	public string InfoId
	{
		get{ return _infoId; }
	}

	public string TitlePlaying
	{
		get{ return _titlePlaying; }
	}

	public string TitleNext
	{
		get{ return _titleNext; }
	}

	public string Message
	{
		get{ return _message; }
	}

	public string ImgNameChar
	{
		get{ return _imgNameChar; }
	}

	public string SpecialCoinId
	{
		get{ return _specialCoinId; }
	}

	public string GetSaleId
	{
		get{ return _geSaleId; }
	}

	public string GetCoinId
	{
		get{ return _getCoinId; }
	}

	public int GetItemPrevCount
	{
		get{ return _getItemPrevCount; }
	}

	public int GetItemCurrentCount
	{
		get{ return _getItemCurrentCount; }
	}

	public string TitleCongratulation
	{
		get{ return _titleCongratulation; }
	}

	public string ImgNameBanner
	{
		get{ return _imgNameBanner; }
	}
	#endregion Properties

	#region Methods

	/// <summary>
	/// Stores both counts together as given, overwriting any earlier pair.
	/// </summary>
	public void setItemCountStatus(int prevCount, int curCount)
	{
		_getItemPrevCount = prevCount;
		_getItemCurrentCount = curCount;
	}
	#endregion Methods

}
