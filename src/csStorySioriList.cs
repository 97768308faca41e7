/*
 * Builds a list screen. Start sends an STGetSioriList request with no parameters. receiveData
 * reads siori_info_cnt and, for each index, reads four fields, builds a SioriData and passes it to
 * AddItem. AddItem loads the item prefab under _grid, subscribes to the item's touch event and
 * hands it the data. Any error reply closes the screen through OnBack.
 */
using UnityEngine;

/// <summary>
/// しおり一覧画面.
/// </summary>
public class csStorySioriList : csFullSCComponentBase 
{
	/// <summary>
	/// しおりリストを格納する Grid オブジェクト. 
	/// </summary>
	[SerializeField] private UIGrid _grid;

	protected override void Start()
	{
		base.Start();

		//しおりのリスト取得リクエストを送る.
		this.sendGetSioriList();

		return;
	}

	/// <summary>
	/// 閉じるボタン押下時のコールバック.
	/// </summary>
	public void	OnClose()
	{
        base.OnBack();

        return ;
	}

	/// <summary>
	/// アイテムを Grid に追加する.
	/// </summary>
	/// <param name="data"> しおりのデータ. </param>
	private void AddItem(SioriInfo.SioriData data)
	{
		string resName = "Prefabs/Story/StorySioriListItem";
		GameObject itemobj = csAssistFunc.LoadResObj( this.gameObject, resName );
		_grid.AddChild( itemobj.transform, false );
		
		csStorySioriListItem item = itemobj.GetComponent<csStorySioriListItem>();
		// The item only stores the data in Init and fills its labels in its own Start, so
		// subscribing first misses nothing.
		item.evTouchItem += this.evTouchSioriItem;

		item.Init(data);
		return;
	}

	/// <summary>
	/// しおりのアイテムにタッチされた時のコールバック.
	/// </summary>
	/// <param name="sioriData"></param>
	private void evTouchSioriItem( SioriInfo.SioriData sioriData )
	{
		string masterId = GM.GameInfo.CurrentStoryInfo.SceMasterId;

		Debug.Log( "REMOVE SIORI FUNC" );

		return;		
	}

	/// <summary>
	/// しおり一覧の取得をリクエストする.
	/// </summary>
	private void	sendGetSioriList()
	{
		// シオリの一覧取得をリクエストする.
		string[] name = new string [] 
		{
		};

		GM.NetMgr.SendPacket( name, csNetManager.Url_Type.STGetSioriList, this.gameObject, receiveData, receiveErrorData );

		return;
	}

	/// <summary>
	/// 取得したしおり一覧の処理.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="jsonStr">Json string.</param>
	private bool	receiveData( csNetManager.Url_Type type, string jsonStr )
	{
		if( jsonStr == null || jsonStr.Equals( string.Empty ) )
			return false;
		
		JSONObject json = new JSONObject( jsonStr );
		
		if( jsoUtil.jsoResultCheck( json ) )
		{
			switch( type )
			{
			case csNetManager.Url_Type.STGetSioriList:
			{
				// The count field drives the loop; each index reads one entry of the siori_infos
				// array.
				int sioriInfoCnt = jsoUtil.jsoIntRead( json, "res_data", "siori_info_cnt" );
				
				for( int idx = 0; idx < sioriInfoCnt; idx++ )
				{
					string sceMasterId = jsoUtil.jsoStringRead(json, "res_data", "siori_infos", idx, "sce_master_id");
					string title = jsoUtil.jsoStringRead( json, "res_data", "siori_infos", idx, "siori_title" );
					string sioriNo = jsoUtil.jsoStringRead( json, "res_data", "siori_infos", idx, "siori_no" );
					string timestamp = jsoUtil.jsoStringRead( json, "res_data", "siori_infos", idx, "registdate" );
					
					// The fourth field is passed as an empty string, since this response provides
					// no value for it.
					this.AddItem(new SioriInfo.SioriData( sioriNo, sceMasterId, title, string.Empty, timestamp ));
				}
			}
				break;
			}
		}
		return true;
	}

	private bool	receiveErrorData( csNetManager.Url_Type type, string jsonStr )
	{
		// A failed request simply closes the screen.
		OnBack();
		return true;
	}
}
