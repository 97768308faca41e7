/*
 * Keeps a first-in, first-out queue of notices to show, each reduced to a type and an index
 * string. addNeedShowNoticeInfo classifies the raw type code, skips an entry whose type and index
 * are already queued, and appends anything new. getNextListInfoAndRemove pops the head as a copy,
 * or returns null when the queue is empty. ClearNoticeInfo empties the queue.
 */
using UnityEngine;
using System;

/// <summary>
/// NoticeInfoです.
/// </summary>
[System.Serializable]
public class NoticeInfo : System.Object {

	#region ChildClass
	// ★★★★　追加　10/01　　ここから ★★★★
	public class NoticeListInfo{
		public enum NoticeType {
			None,
			Image,
			NotImage,
		}
		private NoticeType 	_type;
		private String		_index				= String.Empty;

		public NoticeListInfo(string type, string index){
			// Checks "R" before "Z", so a code that contains both becomes Image. A code that
			// contains neither becomes None, and the matching is case-sensitive.
			if( type.Contains("R") ){
				_type = NoticeType.Image;
			}
			else if( type.Contains("Z") ){
				_type = NoticeType.NotImage;
			}
			else{
				_type = NoticeType.None;
			}
			
			_index = index;
		}

		public NoticeListInfo(NoticeListInfo other){
			_type = other.Type;
			_index = other.Index;
		}
		public string Index {get{return _index;}}
		public NoticeType Type {get{return _type;}}

		public bool equals(NoticeListInfo other){
			return (_type == other.Type && _index.Equals(other.Index));
		}
	}
	// ★★★★　追加　10/01　　ここまで ★★★★
	#endregion

    #region Variable
	private System.Collections.Generic.List<NoticeInfo.NoticeListInfo> _list = new System.Collections.Generic.List<NoticeInfo.NoticeListInfo>();
    #endregion

    #region mono
    public NoticeInfo() {}
    #endregion

    #region public method
	// ★★★★　追加　10/01　　ここから ★★★★
	/// <summary>
	/// Adds the need show notice info.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="index">Index.</param>
	public void addNeedShowNoticeInfo(string type, string index){
		NoticeListInfo newInfo = new NoticeListInfo(type, index);
		bool isSameInfo = false;
		// Linear scan, so duplicates are found by type plus index through equals, not by
		// reference.
		foreach(NoticeListInfo info in _list){
			if(newInfo.equals(info)){
				isSameInfo = true;
				break;
			}
		}
		
		if(!isSameInfo)
			_list.Add(newInfo);
	}
	
	/// <summary>
	/// Gets the next info.
	/// </summary>
	/// <returns>The next info.</returns>
	public NoticeListInfo getNextListInfoAndRemove(){
		if(_list == null || _list.Count == 0){
			return null;
		}
		
		// Returns a copy made by the copy constructor, so the caller never holds the instance that
		// was in the list.
		NoticeListInfo retInfo = new NoticeListInfo(_list[0]);
		_list.RemoveAt(0);
		return retInfo;
	}
	// ★★★★　追加　10/01　　ここまで ★★★★

    #endregion

    #region private method
	// ★★★★　追加　10/01　　ここから ★★★★
	/// <summary>
	/// Clears the notice info.
	/// </summary>
	public void ClearNoticeInfo(){
		if(_list == null || _list.Count == 0)
			return;

		_list.Clear();
	}
	// ★★★★　追加　10/01　　ここまで ★★★★
    #endregion
}
