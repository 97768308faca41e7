/**
 * csStaffRollObjectController
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * スタッフロールオブジェクトコントローラー
 */
public class csStaffRollObjectController : MonoBehaviour {

	/// <summary>
	/// One pool of reusable scene objects per type. Pools only grow, through AddObjectItem, and
	/// UpdateFrame reassigns their objects to whichever entries are currently active.
	/// </summary>
	private Dictionary<csStaffRollBase.StaffRollTypeKind, List<csStaffRollObject>> _objectsDictionary = new Dictionary<csStaffRollBase.StaffRollTypeKind, List<csStaffRollObject>>();	// オブジェクトアイテムディクショナリ
	/// <summary>
	/// Every parsed entry grouped by type, in the order the source dictionary enumerated them.
	/// </summary>
	private Dictionary<csStaffRollBase.StaffRollTypeKind, List<csStaffRollBase>> _infoDictionary = new Dictionary<csStaffRollBase.StaffRollTypeKind, List<csStaffRollBase>>();	// 情報ディクショナリ
	/// <summary>
	/// For each type, the active entries from the previous UpdateFrame call. IsSameFrame creates
	/// the list on first use, and UpdateFrame refills it at the end of each pass.
	/// </summary>
	private Dictionary<csStaffRollBase.StaffRollTypeKind, List<csStaffRollBase>> _lastInfoDictionary = new Dictionary<csStaffRollBase.StaffRollTypeKind, List<csStaffRollBase>>();	// 前回情報ディクショナリ
	/// <summary>
	/// Largest StartFrame + Duration over all accepted entries; UpdateFrame reports completion once
	/// the frame passes it.
	/// </summary>
	private float _lastFrame = 0.0f;																																			// 最終フレーム

	/**
	 * 最終フレーム
	 */
	public float LastFrame
	{
		get
		{
			return _lastFrame;
		}
	}

	/**
	 * ラベル情報リスト初期化
	 * @param ディクショナリー
	 */
	public void InitLabelList( Dictionary<string, Dictionary<string, string>> dic )
	{
		// 最終フレームを初期化
		_lastFrame = 0.0f;

		// Each value is one row of string fields. Every key read below must exist, because the
		// Dictionary indexer throws on a missing key.
		foreach(string key in dic.Keys)
		{
			Dictionary<string, string> data = dic[key];

			// タイプを取得
			csStaffRollBase.StaffRollTypeKind type = csStaffRollBase.GetStaffRollTypeKindFromString(data["type"]);

			// タイプがなければ無視
			if(type == csStaffRollBase.StaffRollTypeKind.None)
			{
				// Rows whose type string maps to None are skipped entirely, so they do not affect
				// _lastFrame either.
				continue;
			}

			// インスタンスを取得
			csStaffRollBase info = csStaffRollBase.GetStaffRollInfoWithType(type);

			// 初期化
			info.Init(	csAssistFunc.ToInt(data["start_frame"]), data["name"], csAssistFunc.ToFloat(data["delay"]), csAssistFunc.ToFloat(data["duration"]),
				new Vector2(csAssistFunc.ToFloat(data["start_pos_x"]), csAssistFunc.ToFloat(data["start_pos_y"])),
				new Vector2(csAssistFunc.ToFloat(data["vec_x"]), csAssistFunc.ToFloat(data["vec_y"])),
				new Vector2(csAssistFunc.ToFloat(data["start_scale_x"]), csAssistFunc.ToFloat(data["start_scale_y"])),
				new Vector2(csAssistFunc.ToFloat(data["end_scale_x"]), csAssistFunc.ToFloat(data["end_scale_y"])),
				csAssistFunc.ToFloat(data["start_rotation"]), csAssistFunc.ToFloat(data["end_rotation"]), csAssistFunc.ToInt(data["depth"]), type, data["params"].Replace("@n", "\n"));

			// For example, entries starting at 0 lasting 100 and starting at 80 lasting 50 give a
			// last frame of 130.
			_lastFrame = Mathf.Max(_lastFrame, info.StartFrame + info.Duration);

			List<csStaffRollBase> list = (_infoDictionary.ContainsKey(type)) ? _infoDictionary[ type ] : null;

			if(list == null)
			{
				list = new List<csStaffRollBase>();
				// The list for a type is created when its first entry arrives.
				_infoDictionary.Add( type, list );
			}

			list.Add(info);
		}

		// シーン配置オブジェクトアイテムを生成する
		CreateStaffRollObjects();
	}

	/**
	 * シーン配置オブジェクトアイテムを生成する
	 */
	public void CreateStaffRollObjects()
	{
		// For each type, estimates how many entries can be visible at once and pre-creates that
		// many objects; UpdateFrame adds more later if more become active.
		foreach(csStaffRollBase.StaffRollTypeKind key in _infoDictionary.Keys)
		{
			List<csStaffRollBase> list = _infoDictionary[key];
			
			// カウント(最大数取得)
			int count = 0;

			for(int i = 0;i < list.Count;i ++)
			{
				csStaffRollBase info = list[i];
				
				int j2 = 0;
				
				// Counts the entries that follow in list order and start before the current entry
				// ends, stopping at the first one that does not. The assignment i = j makes the
				// outer loop skip past the counted entries. Traced with A(0,100), B(50,100),
				// C(90,100), D(200,50): from A, B and C qualify, so j2=2, i becomes 2, and the
				// outer loop resumes at D; count ends at 2.
				for(int j = i + 1;j < list.Count;j ++)
				{
					csStaffRollBase info2 = list[j];

					if(info2.StartFrame < info.StartFrame + info.Duration)
					{
						// 表示期間が重なっている
						j2 ++;
					}
					else
					{
						break;
					}
					i = j;
				}
				
				count = Mathf.Max(count, j2);
			}

			// count + 1 because count excludes the entry itself, so every type that has entries
			// gets at least one object (3 in the example above).
			for(int i = 0;i < count + 1;i ++)
			{
				AddObjectItem(key);
			}
		}
	}
	
	/**
	 * オブジェクトアイテムを追加し、初期化を行う
	 * @param staffRollType スタッフロールタイプ
	 */
	private void AddObjectItem( csStaffRollBase.StaffRollTypeKind staffRollType )
	{
		// None never gets a pool.
		if(staffRollType != csStaffRollBase.StaffRollTypeKind.None)
		{
			List<csStaffRollObject> list = (_objectsDictionary.ContainsKey(staffRollType)) ? _objectsDictionary[ staffRollType ] : null;
			
			if(list == null)
			{
				list = new List<csStaffRollObject>();
				_objectsDictionary.Add( staffRollType, list );
			}
			
			// Instantiates the type's prefab under this controller's GameObject.
			csStaffRollObject obj = csStaffRollObject.GetStaffRollItem(gameObject, staffRollType);

			// Names the object after its prefab with a four-digit pool index, for example
			// "StaffRollSound0000" for the first sound object.
			obj.gameObject.name = csStaffRollObject.GetStaffRollObjectName(staffRollType) + list.Count.ToString("0000");
			
			// 位置を調整する
			obj.UpdateFrame(0.0f);
		
			list.Add(obj);
		}
	}

	/**
	 * 同じタイミングで表示していたかチェック
	 * @param activeInfoList データ一覧
	 * @param staffRollType スタッフロールタイプ
	 */
	private bool IsSameFrame( List<csStaffRollBase> activeInfoList, csStaffRollBase.StaffRollTypeKind staffRollType )
	{
		// Creating the previous-entries list here is what lets the end of UpdateFrame find a list
		// to refill for this type.
		List<csStaffRollBase> beforInfoList = (_lastInfoDictionary.ContainsKey(staffRollType)) ? _lastInfoDictionary[ staffRollType ] : null;
		
		if(beforInfoList == null)
		{
			beforInfoList = new List<csStaffRollBase>();
			_lastInfoDictionary.Add( staffRollType, beforInfoList );
		}
		
		// 下記条件に当てはまらなければ、表示フレームは同じではない
		if(activeInfoList.Count != beforInfoList.Count)
		{
			// Different counts mean the active set has changed.
			return false;
		}

		// An empty active list matched against an empty previous list counts as the same.
		if(0 < activeInfoList.Count)
		{
			if(activeInfoList[0].Name.Equals(beforInfoList[0]) == false || activeInfoList[activeInfoList.Count - 1].Name.Equals(beforInfoList[beforInfoList.Count - 1]) == false)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/**
	 * 更新
	 * @param f フレームカウント
	 * @param speed スピード
	 * @return 終了フレームを超えていれば true が返る
	 */
	public bool UpdateFrame( float f, float speed )
	{
		// For each type: collect the active entries, order them, grow the pool if needed, reassign
		// entries to objects when the set has changed, then advance every object that holds an
		// entry.
		foreach(csStaffRollBase.StaffRollTypeKind key in _infoDictionary.Keys)
		{
			List<csStaffRollBase> list = _infoDictionary[key];
			
			List<csStaffRollBase> activeInfoList = list.FindAll(delegate(csStaffRollBase x) 
			{
				// Whether an entry is visible at frame f is left to csStaffRollBase.IsActive.
				return x.IsActive(f);
			});
			
			activeInfoList.Sort(delegate(csStaffRollBase x, csStaffRollBase y) 
			{
				// Orders the active entries by Name using culture-sensitive string.Compare,
				// independent of their order in the source.
				return string.Compare(x.Name, y.Name);
			});
			
			if(key == csStaffRollBase.StaffRollTypeKind.Sound && 1 < activeInfoList.Count)
			{
				// Only the first Sound entry by name is kept, so at most one sound entry is handed
				// out per frame.
				activeInfoList.RemoveRange(1, (activeInfoList.Count - 1));
			}
			
			if(speed < 0.0f)
			{
				// With negative speed the assignment order is reversed.
				activeInfoList.Reverse();
			}

			int count = 0;
			if(_objectsDictionary.ContainsKey(key))
			{
				count = _objectsDictionary[ key ].Count;
			}
			// Grows the pool by the shortfall; for example 4 active entries with 3 objects adds 1.
			// The pool never shrinks.
			for(int i = 0;i < activeInfoList.Count - count; i ++)
			{
				// オブジェクトアイテムを追加する
				AddObjectItem(key);
			}

			// 前と同じフレーム再生になっているかを確認する
			bool isSameFrame = IsSameFrame(activeInfoList, key);

			for(int i = 0;i < _objectsDictionary[ key ].Count;i ++)
			{
				// Non-Sound pools with positive speed are walked front to back; otherwise back to
				// front. With 3 objects, i=0 maps to index 2.
				int index = ((key != csStaffRollBase.StaffRollTypeKind.Sound) && 0.0f < speed) ? i : _objectsDictionary[ key ].Count - 1 - i;
				
				csStaffRollObject obj = _objectsDictionary[ key ][ index ];
				
				if(isSameFrame == false)
				{
					// When the set has changed, object i takes the i-th active entry. Objects
					// beyond the active count that still hold an entry are cleared with
					// Copy(null).
					if(i < activeInfoList.Count)
					{
						// コピー
						obj.Copy(activeInfoList[i]);
					}
					else if(obj.StaffRollData.StaffRollType != csStaffRollBase.StaffRollTypeKind.None)
					{
						// コピー
						obj.Copy(null);
						// Refreshed once here, because the check below skips the object if its
						// type is now None.
						obj.UpdateFrame(f);
					}
				}
				
				// Only objects that hold an entry are advanced; cleared ones keep whatever state
				// their last update left.
				if(obj.StaffRollData.StaffRollType != csStaffRollBase.StaffRollTypeKind.None)
				{
					// 更新
					obj.UpdateFrame(f);
				}
			}

			List<csStaffRollBase> afterInfoList = (_lastInfoDictionary.ContainsKey(key)) ? _lastInfoDictionary[ key ] : null;
			
			if(afterInfoList != null)
			{
				afterInfoList.Clear();
				// Stores this pass's active set for the next call's comparison.
				afterInfoList.AddRange(activeInfoList);
			}
		}

		// True once f is strictly past the last end frame; with a last frame of 130, it is false
		// at 130 and true at 130.1.
		return _lastFrame < f;
	}
}
