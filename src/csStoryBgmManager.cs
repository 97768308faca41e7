/*
 * Passes story BGM, sound-effect and vibration requests on to the shared csGameManager's SoundMgr,
 * putting "Sound/" in front of file names. Each public method fetches the shared instance itself
 * if it is still null, so calls made before Start still work. For BGM, "NONE" passes the bare
 * "Sound/" path; for SE it stops the current effect.
 */
using System;
using UnityEngine;

//-----------------------------------------------
// ストーリー再生時、BGM・効果音を管理しているクラス
//-----------------------------------------------

public class csStoryBgmManager : MonoBehaviour
{
	csGameManager		_gm = null;

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
		_gm = csGameManager.ShareInstance<csGameManager>();
	}

	/// <summary>
	/// BGM再生
	/// </summary>
	/// <param name="fileName">File name.</param>
	public void playBGM( string fileName )
	{
		if( _gm == null )
		{
			_gm = csGameManager.ShareInstance<csGameManager>();
		}
		// A null name is only logged; a null or empty name then plays nothing and leaves the
		// current BGM as it is.
		if( fileName == null )
		{
			Debug.Log( "file_name = null" );
		}

		if( fileName != null && fileName.Equals( "NONE" ) )
		{
			_gm.SoundMgr.playBGM( "Sound/" );
		}
		else if( !string.IsNullOrEmpty( fileName ) )
		{
			_gm.SoundMgr.playBGM( "Sound/" + fileName );
		}
	}

	/// <summary>
	/// 効果音再生
	/// </summary>
	/// <param name="fileName">File name.</param>
	public void playSE( string fileName )
	{
		if( string.IsNullOrEmpty(fileName) )
		{
			return;
		}
		if( _gm == null )
		{
			_gm = csGameManager.ShareInstance<csGameManager>();
		}
		if( fileName.Equals( "NONE" ) )
		{
			stopSE();
		}
		else
		{
			_gm.SoundMgr.play( "Sound/" + fileName );
		}
	}

	/// <summary>
	/// バイブするよ
	/// </summary>
	public void playVib()
	{
		if( _gm == null )
		{
			_gm = csGameManager.ShareInstance<csGameManager>();
		}
		_gm.SoundMgr.playVib();
	}
		
	/// <summary>
	/// nocut以外の効果音文を止める
	/// </summary>
	public void stopSEWithoutNocut()
	{
		if( _gm == null )
		{
			_gm = csGameManager.ShareInstance<csGameManager>();
		}
		
		string seName = _gm.SoundMgr.getPlaySEName();
		if( string.IsNullOrEmpty( seName ) )
		{
			return;
		}
		
		// Only effects whose name begins with "nocut_" keep playing: "nocut_door" gives index 0
		// and is kept, while "se_nocut" gives 3 and is stopped.
		if( seName.IndexOf( "nocut_" ) != 0 )
		{
			stopSE();
		}
	}

	/// <summary>
	/// 効果音を停止
	/// </summary>
	public void stopSE()
	{
		if( _gm == null )
		{
			_gm = csGameManager.ShareInstance<csGameManager>();
		}
		_gm.SoundMgr.StopSE();
	}
}
