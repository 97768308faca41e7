/*
 * Shows the first bad-end page. From here the player either moves on to an end scene through
 * evNextToEndScene, or returns to the branch. Returning takes two requests in a row. The return
 * packet goes first, and only when its reply passes jsoUtil.jsoResultCheck is the user-state
 * packet sent. That second reply refreshes the user status, opens csFirstBadEndReturnCompletePage
 * and closes this page with OnBack. Both requests share receiveData, which picks the next step
 * from the reply's Url_Type.
 */
using UnityEngine;

public class csFirstBadEndPage : csFullSCComponentBase {

		public delegate void NextToEndScene();
		public NextToEndScene evNextToEndScene;

		public static csFirstBadEndPage createFromPrefab()
		{
				csFullSCComponentBase fullC = getComponentFromPrefab( "Prefabs/Story/FirstBadEndPage", C.MAINROOT(), 700 );

				return fullC.GetComponent<csFirstBadEndPage>();
		}
		
		protected override void Awake()
		{
				base.Awake();
		}

		void OnDestroy()
		{
				// Clearing the handler stops this page from keeping the subscriber's callback once
				// the page is gone.
				evNextToEndScene = null;
		}

		public void OnReturn()
		{
				sendReturnToBranchFromBad();
		}

		public void OnEndScene()
		{
				if( evNextToEndScene != null ) {
						evNextToEndScene();
				}
		}

		private void sendReturnToBranchFromBad(){
				string[] ks = new string[]{};
				GM.NetMgr.SendPacket( ks, csNetManager.Url_Type.STReturnToBranchFromBad, gameObject, receiveData );
		}
		
		private void sendGetUserStates()
		{
				string[] ks = new string[]{};				
				GM.NetMgr.SendPacket( ks, csNetManager.Url_Type.MyGetUserState, gameObject, receiveData );
		}

		// パケット受信のアクション
		private bool receiveData( csNetManager.Url_Type type, string jsonStr )
		{
				if( jsonStr == null || jsonStr.Equals(string.Empty) ) {
						// エラー
						return false;
				}
				
				JSONObject json = new JSONObject( jsonStr );
				// A reply that fails the result check skips the switch but still returns true, so
				// neither the user-state request nor the completion page happens.
				if( jsoUtil.jsoResultCheck( json ) ) {
						switch( type ) {
						case csNetManager.Url_Type.STReturnToBranchFromBad:
								sendGetUserStates();
								break;

						case csNetManager.Url_Type.MyGetUserState:
								csGameManager.jsoParsingUserStatus( json );	// ユーザステータスを取得
								csFirstBadEndReturnCompletePage.createFromPrefab();
								OnBack();
								break;

						default:
								break;
						}
				}
				
				return true; // パケットキャンセルしない場合は、true を返す
		}
}
