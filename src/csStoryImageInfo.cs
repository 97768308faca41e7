using System;
using DebugProxy;
using UnityEngine;

/// <summary>
/// Download information for one story image. The OS folder is fixed once at construction from the
/// running platform.
/// </summary>
public class csStoryImageInfo
{
	private int		_version			= 0;		// バージョン
	private string	_url				= string.Empty;		// URL
	private string	_filename			= string.Empty;		// ファイル名
	private string	_path				= string.Empty;		// パス
	private string	_osPath				= string.Empty;		// 使用OS別パス

	private string	_ex				= string.Empty;		// 拡張子

	/// <summary> コンストラクタ </summary>
	/// <param name="url"> URL </param>
	/// <param name="path"> パス </param>
	/// <param name="filename"> ファイル名 </param>
	/// <param name="version"> バージョン </param>
	public csStoryImageInfo( string url, string path, string filename, int version, string ex )
	{
		this._url		= url;							// URL
		this._path		= path;							// パス
		this._filename	= filename;						// ファイル名
		this._version	= version;						// バージョン
		// Every platform other than Android, editor and desktop included, gets "iOS/".
		this._osPath	= Application.platform != RuntimePlatform.Android ? "iOS/" : "Android/";	// OS別のパス名
		this._ex		= ex ;							// 拡張子
	}

	//***********************
	// ゲッター
	//***********************
	public string Filename     { get{ return this._filename; } }			// ファイル名
	/// <summary>
	/// The extension is appended as given, so it must already include any dot, e.g. "img" plus
	/// ".png" gives "img.png".
	/// </summary>
	public string FilenameWithEx     { get{ return this._filename + this._ex; } }			// 拡張子付き
	public string OsPath       { get{ return this._osPath; } }				// 使用OSパス
	public string Path         { get{ return this._path; } }				// パス
	public string Url          { get{ return this._url; } }					// URL
	public int Version         { get{ return this._version; } }				// バージョン
	public string Ex         { get{ return this._ex; } }				// 拡張子
}
