/*
 * Builds a coin-relation map from a list-shaped table keyed by coin_id, then answers whether a set
 * of owned coin ids already covers a coin about to be bought. refreshList turns every row into a
 * CoinRelationInfo that gathers the other_coin_id values for one coin_id, and stores it in
 * _hashRelation. The map is rebuilt when ListDic is assigned and again after the list-load hook,
 * so lookups follow the latest list. checkHaveItem tries three tests in order: a direct match, a
 * walk down relations from each owned coin, and a check that every child of the bought coin is
 * owned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csCoinRelationParser : csXmlParserBase {
	private const string kFILENAME = "XML/t_coins_relation";
	public const string kKEY_COIN_ID = "coin_id";
	public const string kKEY_COIN_RELATION_ID = "other_coin_id";

	/// <summary>
	/// Maps a coin_id string to its CoinRelationInfo; refreshList clears it and rebuilds it as a
	/// whole, so entries never outlive the list they came from.
	/// </summary>
	private Hashtable _hashRelation = new Hashtable();

	public csCoinRelationParser() {}

	public Dictionary<string, List<Dictionary<string, string>>> ListDic {
		get {
			return _listDic;
		}
		set {
			_listDic = value;
			// The relation map is rebuilt at once, so the value must not be null: refreshList
			// enumerates its keys.
			refreshList();
		}
	}

	protected override bool isList() {
		return true;
	}

	protected override string getXmlFileName() {
		return kFILENAME;
	}

	protected override string listKey() {
		return kKEY_COIN_ID;
	}

	private void refreshList() {
		_hashRelation.Clear();

		foreach (string key in _listDic.Keys) {
			List<Dictionary<string, string>> list = _listDic[key];
			foreach(Dictionary<string, string> dic in list) {
				// Every row needs both coin_id and other_coin_id, or the Dictionary indexer throws
				// KeyNotFoundException.
				string coinId = dic[kKEY_COIN_ID];
				string relationCoinId = dic[kKEY_COIN_RELATION_ID];
			
				// Rows are merged per coin, and duplicates collapse in the HashSet; for example,
				// rows (A,B), (A,C) and (A,B) give one entry for A holding {B, C}.
				if (_hashRelation.ContainsKey(coinId)) {
					(_hashRelation[coinId] as CoinRelationInfo).addRelationCoinId(relationCoinId);
				}
				else {
					CoinRelationInfo info = new CoinRelationInfo(coinId);
					info.addRelationCoinId(relationCoinId);
					_hashRelation.Add(coinId, info);
				}
			}
		}
	}

	public bool checkHaveItem(HashSet<string> hashHaveCoinId, string buyCoinId) {
		bool ret = false;
		// A six-character id has its third and fourth characters replaced by "00" before any test;
		// for example, "123456" becomes "12" + "00" + "56" = "120056".
		if (buyCoinId.Length == 6) {
			buyCoinId = buyCoinId.Substring(0, 2) + "00" + buyCoinId.Substring(4, 2);
		}

		if (hashHaveCoinId.Contains(buyCoinId)) {
			ret = true;
		}

		if (!ret) {
			// Second test: true as soon as any owned coin reaches the normalized id through its
			// chain of relations.
			foreach (string haveCoinId in hashHaveCoinId) {
				if (checkHaveItem(haveCoinId, buyCoinId)) {
					ret = true;
					break;
				}
			}
		}

		if (!ret) {
			// Third test, run only when the first two fail: the bought coin counts as owned when
			// all of its children are owned, checked recursively.
			ret = ret | checkHaveItemChilds(hashHaveCoinId, buyCoinId);
		}

		return ret;
	}

	/// <summary>
	/// Returns true if the coin is owned. Otherwise it returns true only if the coin has a relation
	/// entry and each related child is owned or passes this same check. A coin that is neither
	/// owned nor in the map gives false.
	/// </summary>
	private bool checkHaveItemChilds(HashSet<string> hashHaveCoinId, string buyCoinId) {
		if (hashHaveCoinId.Contains(buyCoinId)) {
			return true;
		}

		bool ret = true;
		CoinRelationInfo info = _hashRelation[buyCoinId] as CoinRelationInfo;
		if (info != null) {
			foreach (string childId in info.HashCoinId) {
				// Owned children are skipped without recursion, and the first child that fails
				// ends the loop with false.
				if (!hashHaveCoinId.Contains(childId) && !checkHaveItemChilds(hashHaveCoinId, childId)) {
					ret = false;
					break;
				}
			}
		}
		else {
			ret = false;
		}

		return ret;
	}

	/// <summary>
	/// Depth-first walk from haveCoinId: true when buyCoinId equals the start or any id reachable
	/// through related ids, or is directly listed in a related set. Coins with no map entry give
	/// false unless they equal buyCoinId.
	/// </summary>
	private bool checkHaveItem(string haveCoinId, string buyCoinId) {
		if (haveCoinId.Equals(buyCoinId)) {
			return true;
		}

		bool ret = false;
		foreach (string key in _hashRelation.Keys) {
			if (_hashRelation.ContainsKey(haveCoinId)) {
				CoinRelationInfo info = _hashRelation[haveCoinId] as CoinRelationInfo;

				foreach(string relationCoinId in info.HashCoinId) {
					if (checkHaveItem(relationCoinId, buyCoinId)) {
						ret = true;
						break;
					}
				}

				if (!ret) {
					ret = ret | info.IsContainRelations(buyCoinId);
				}
			}
		}

		return ret;
	}

	protected override void evFinishedLoadList (Dictionary<string, List<Dictionary<string, string>>> dic) {
		base.evFinishedLoadList(dic);

		// Runs after the base call returns, so the map is built from whatever that call leaves in
		// _listDic.
		refreshList();
	}

	/// <summary>
	/// Holds one coin id and the set of related ids. HashCoinId returns the live set itself, so any
	/// change a caller makes to it changes this entry.
	/// </summary>
	public class CoinRelationInfo {
		string _coinId = null;
		HashSet<string> _hashCoinId = new HashSet<string>();

		public CoinRelationInfo(string coinId) {
			_coinId = coinId;
		}

		public string CoinId {
			get {
				return _coinId;
			}
		}

		public HashSet<string> HashCoinId {
			get {
				return _hashCoinId;
			}
		}

		public bool IsContainRelations(string coinId) {
			return _hashCoinId.Contains(coinId);
		}

		public void addRelationCoinId(string coinId) {
			_hashCoinId.Add(coinId);
		}
	}
}
