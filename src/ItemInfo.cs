using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテム情報です
/// </summary>
[System.Serializable]
public class ItemInfo {
	#region variable
	// 非消費アイテムを格納
	private HashSet<string> _hashNonConsumableItems = new HashSet<string>();
	// 非消費アイテムの比較に使う
	private HashSet<string> _hashNonConsumableItemsForCheck = new HashSet<string>();
	// 所持アイテムを格納している
	private Hashtable _hashItems = new Hashtable();
	// パッケージアイテムの格納
	private Hashtable _hashPackageItems = new Hashtable();
	#endregion

	#region property
	public HashSet<string> NonConsumableItems {
		get{ return _hashNonConsumableItems; }
	}

	public HashSet<string> NonConsumableItemsForCheck {
		get { return _hashNonConsumableItemsForCheck; }
	}

	public int HP {
		get { return C.GM().GameInfo.StatusInfo.HP; }
		set { C.GM().GameInfo.StatusInfo.HP = value; }
	}
	#endregion

	#region Function
	public virtual void clearData() {
		clearNonConsumableItems();
		clearItems();
		clearPackageItems();
	}
	
	// 非消費アイテムをクリア
	public void clearNonConsumableItems() {
		_hashNonConsumableItems.Clear();
		_hashNonConsumableItemsForCheck.Clear();
	}
	
	/// <summary>
	/// 非消費アイテムをｾｯﾄ.
	/// </summary>
	public void addNonConsumableItemId(string coinId) {
		// HashSet.Add ignores a duplicate ID. The ID must be at least 6 characters long, or
		// Substring throws.
		_hashNonConsumableItems.Add(coinId);
				
		// The check key keeps characters 0-1 and 4-5 and puts "00" in place of 2-3; e.g. "123456"
		// becomes "120056".
		string target = coinId.Substring(0, 2) + "00" + coinId.Substring(4, 2);
		_hashNonConsumableItemsForCheck.Add(target);
	}

	
	// アイテムの格納をクリア
	public void clearItems() {
		_hashItems.Clear();
	}
	
	/// <summary>
	/// アイテムをセットする
	/// </summary>
	/// <param name='itemId'>
	/// Item identifier.
	/// </param>
	/// <param name='cnt'>
	/// Count.
	/// </param>
	public void setItemCnt(string itemId, int cnt) {
		if(_hashItems.ContainsKey(itemId)) {
			// Counts are stored as strings and parsed back on read; an existing count is
			// overwritten, not added to.
			_hashItems[itemId] = cnt.ToString();
		} else {
			_hashItems.Add(itemId, cnt.ToString());
		}
	}
	
	/// <summary>
	/// アイテムの所持数
	/// </summary>
	/// <returns>
	/// ItemCount
	/// </returns>
	/// <param name='itemId'>
	/// Item identifier.
	/// </param>
	public int getItemCount(string itemId) {
		if(_hashItems.ContainsKey(itemId)) {
			return csAssistFunc.ToInt(_hashItems[itemId].ToString());
		} else {
			return 0;	// 所持してないのでアイテムデータが無かった
		}
	}
	
	// パッケージアイテムの格納をクリア
	public void clearPackageItems() {
		_hashPackageItems.Clear();
	}
	
	/// <summary>
	/// パッケージアイテムをｾｯﾄ.
	/// </summary>
	/// <param name='coinId'>
	/// Item identifier.
	/// </param>
	/// <param name='cnt'>
	/// Count.
	/// </param>
	public void setPackageItemCnt(string coinId, int cnt) {
		if(_hashPackageItems.ContainsKey(coinId)) {
			_hashPackageItems[coinId] = cnt.ToString();
		} else {
			_hashPackageItems.Add(coinId, cnt.ToString());
		}
	}
	
	/// <summary>
	/// パッケージアイテムの所持数
	/// </summary>
	/// <returns>
	/// ItemCount
	/// </returns>
	/// <param name='coinId'>
	/// Item identifier.
	/// </param>
	public int getPackageItemCount(string coinId) {
		if(_hashPackageItems.ContainsKey(coinId)) {
			return csAssistFunc.ToInt(_hashPackageItems[coinId].ToString());
		} else {
			return 0;	// 所持してないのでアイテムデータが無かった
		}
	}
	#endregion
}
