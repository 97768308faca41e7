/**
 * csStaffRollSound
 */
using UnityEngine;

/// <summary>
/// Sound entries are drawn through the base UpdateFrame and additionally drive background music.
/// </summary>
public class csStaffRollSound : csStaffRollObject {

	/** インスタンス：音 */
	public static csStaffRollSound current;

	/** キー：プレハブ名称(音) */
	public static string kKEY_PREFABS_NAME = "StaffRollSound";

	/**
	 * 起動時に呼ばれる、変数などの初期化
	 */
	private void Awake()
	{
		// スタッフロールデータを初期化する
		StaffRollData = new csStaffRollBase();
	}

	/**
	 * 更新
	 * @param f フレームカウント
	 */
	public override void UpdateFrame(float f)
	{
		// スタッフロール音の更新(BGMにセットしておく)
		// 親を呼ぶ
		base.UpdateFrame(f);

		csStaffRollBase info = StaffRollData;
		
		// パラメータにセットしているBGMを鳴らす
		if(info != null && info.StaffRollType != csStaffRollBase.StaffRollTypeKind.None && info.IsActive(f))
		{				
			// Runs on every UpdateFrame call. While the entry is active, Params is passed as the
			// BGM; otherwise the fixed "Sound/" string is passed.
			C.GM().SoundMgr.playBGM(info.Params);
		}
		else
		{
			C.GM().SoundMgr.playBGM("Sound/");
		}
	}
}
