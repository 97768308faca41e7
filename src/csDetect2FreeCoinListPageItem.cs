/*
 * Fills one row of the free coin list with the coin count and the time left until that lot
 * expires. The time left is shown in whole days, or in hours when less than a day remains, or in
 * minutes when less than an hour remains.
 */
using UnityEngine;
using System;

public class csDetect2FreeCoinListPageItem : csFullSCComponentBase {
	[SerializeField] private UILabel _labelTicket;
	[SerializeField] private UILabel _labelExpire;
	[SerializeField] private UILabel _labelExpireTime;

	public void SetCoin( int coin, string removedate ) {
		// ラベルを入れる
		this._labelTicket.text = csGameManager.GetString("HE000021").Replace( "@d", coin.ToString() );
		// An empty or null removedate means the lot has no expiry, so the time label is cleared.
		if( string.IsNullOrEmpty( removedate ) == true ) {
			_labelExpire.text = csGameManager.GetString("HE000022"); // 「有効期限 : 期限なし」
			_labelExpireTime.text = string.Empty;
		} else {
			_labelExpire.text = csGameManager.GetString("HE000023"); // 「有効期限 :」
			// 期限までの時間を計算する
			long deviceDate = (long)csAssistFunc.ConvertToUnixTimestamp( csTimeChecker.getInstance.getDeviceDate() );
			long removeDate = csAssistFunc.ToLong( removedate );
			// Integer division truncates toward zero. For example, 90000 seconds left gives 1 day,
			// and 18000 seconds gives 0 days, which falls through to the hour display.
			long nokori = ( removeDate - deviceDate ) / (24L*60L*60L);
			_labelExpireTime.text = csGameManager.GetString("HE000024").Replace( "@d", nokori.ToString() );

			// もし 0日なら時間で表示する
			if( nokori == 0 ) {
				long nokoriJikan = ( removeDate - deviceDate ) / (60L*60L);
				_labelExpireTime.text = csGameManager.GetString("HE000025").Replace( "@d", nokoriJikan.ToString() );
				if( nokoriJikan == 0 ) {
					// The minute count is clamped to the range 0 to 59. For example, a lot that
					// expired 3000 seconds ago gives -50 minutes, which is shown as 0.
					long nokoriPun = (long)Mathf.Clamp( (float)(( removeDate - deviceDate ) / 60L), 0, 59 );

					// Ten minutes or more are rounded down to a multiple of five, so 37 becomes
					// 35. Values under ten are shown exactly.
					if( 10L <= nokoriPun ) { nokoriPun = (nokoriPun/5L)*5L; }
					_labelExpireTime.text = csGameManager.GetString("HE000026").Replace( "@d", nokoriPun.ToString() );
				}
			}
		}
	}
}
