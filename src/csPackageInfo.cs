/*
 * Stores one sale entry's raw string fields plus a count, and derives two values from them:
 * whether the state is "R" and which kIdentity the identity letter maps to. The parameterless
 * constructor leaves every field empty or zero, while the full constructor takes all fields at
 * once. showItemInfo only writes the fields to the debug log.
 */
using UnityEngine;
using System;

public class csPackageInfo{
	public enum kIdentity
	{
		General	= 0,
		Package	= 1
	}

	public csPackageInfo()
	{
		_saleId 		= string.Empty;
		_itemId 		= string.Empty;
		_state 			= string.Empty;
		_kind 			= string.Empty;
		_name 			= string.Empty;
		_contents 		= string.Empty;

		_cnt			= 0;

		_saleStartDate 			= string.Empty;
		_saleEndDate 			= string.Empty;
		_discountStartDate 		= string.Empty;
		_discountEndDate 		= string.Empty;
		_identity				= string.Empty;
	}

	public csPackageInfo(string saleId, string itemId, string state, string kind, string name, string category, string contents, int cnt,
		string saleStartDate, string saleEndDate, string discountStartDate, string discountEndDate, string identity)
	{
		_saleId 		= saleId;
		_itemId 		= itemId;
		_state 			= state;
		_kind 			= kind;
		_name 			= name;
		_category		= category;
		_contents 		= contents;

		_cnt			= cnt;

		_saleStartDate 			= saleStartDate;
		_saleEndDate 			= saleEndDate;
		_discountStartDate 		= discountStartDate;
		_discountEndDate 		= discountEndDate;
		_identity				= identity;
	}

	string _saleId = string.Empty, 
		_itemId = string.Empty, 
		_state = string.Empty,
		_kind = string.Empty,
		_category	= string.Empty,
		_name = string.Empty, 
		_contents = string.Empty;

	int _cnt;

	string _saleStartDate 	= string.Empty,
	_saleEndDate 			= string.Empty,
	_discountStartDate 	= string.Empty,
	_discountEndDate 		= string.Empty;

	string _identity		= string.Empty;

	/// <summary>
	/// True only for the exact string "R"; any other state, including empty, gives false.
	/// </summary>
	public bool isState
	{
		get{ return _state.Equals ("R"); }
	}

	public string Contents
	{
		get{ return _contents; }
	}

	public string SaleId
	{
		get{ return _saleId; }
	}

	public string ItemId
	{
		get{ return _itemId; }
	}

	public string Name
	{
		get{ return _name; }
	}

	/// <summary>
	/// Recomputed on each read: "P" maps to Package, and every other value, empty included, falls
	/// back to General.
	/// </summary>
	public kIdentity Identity
	{
		get
		{
			kIdentity ret = kIdentity.General;
			switch (_identity)
			{
			case "P":	ret = kIdentity.Package;
				break;
			}

			return ret;
		}
	}

	public void showItemInfo()
	{
		// Each @@ in the format is filled in order by the thirteen arguments that follow.
		MyDebug.LogFotmat ("saleId = @@, itemId = @@, state = @@, kind = @@, name = @@, category = @@, contents = @@, cnt = @@, saleStartDate = @@, saleEndDate = @@, discoundStartDate = @@, discountEndDate = @@, identity = @@",
			_saleId, _itemId, _state, _kind, _name, _category, _contents, _cnt, _saleStartDate, _saleEndDate, _discountStartDate, _discountEndDate, _identity);
	}
}
