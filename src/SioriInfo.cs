using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// しおりデータです.
/// </summary>
[System.Serializable]
public class SioriInfo : object
{
	#region variable
	[SerializeField]
	private List<SioriData> _list = new List<SioriData>();
	#endregion
	#region property
	public List<SioriData> DataList { get { return _list;} }
	#endregion
	#region mono
	public SioriInfo(){}

	public void clearData(){
		_list.Clear();
	}

	public void addData(SioriData data){
		_list.Add(data);
	}

	[System.Serializable]
	public class SioriData{
		#region　variable
		[SerializeField]
		private string _no;
		[SerializeField]
		private string _sceneMasterId;
		[SerializeField]
		private string _title;
		[SerializeField]
		private string _idx;
		[SerializeField]
		private string _registDate;
		#endregion
		#region function
		public SioriData(string no , string sceneMasterId , string title , string idx , string registDate){
			_no = no;
			_sceneMasterId = sceneMasterId;
			_title = title;
			_idx = idx;
			_registDate = registDate;
		}

		public string No{get{return _no;}}
		public string SceneMasterId{get{return _sceneMasterId;}}
		public string Title{get{return _title;}}
		public string Idx{get{return _idx;}}
		public string RegistDate{get{return _registDate;}}

		public void showDebugLog(){
			#if UNITY_EDITOR
			Debug.Log("<color=cyan>" + this.ToString() 
				+ "\nno=" + _no 
				   + "\nsceneMasterId=" + _sceneMasterId
				   + "\ntitle=" + _title 
				   + "\nidx=" + _idx 
		  		 + "\nregistDate=" + _registDate + "</color>");
			#endif
		}
		#endregion

	}

	#endregion
}
