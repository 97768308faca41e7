/*
 * Caches Textures under string keys: setDatas stores, getDatas and isData look up, and Unload
 * removes one key or drops the whole dictionary, after which nothing recreates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataManager {
	Dictionary<string, Texture> dictDatas;

	public DataManager() {
		if ( dictDatas == null ) {
			dictDatas = new Dictionary<string, Texture>();
		}
	}
	public Texture getDatas(string key) {
		string strKey = key;

		if ( dictDatas != null && dictDatas.TryGetValue( strKey, out Texture value ) ) {
			return value;
		}

		return null;
	}

	public bool isData( string key ) {
		try {
			// Null or empty keys count as present, as does any lookup that throws, such as after a
			// full Unload.
			if ( key == null || key.Length == 0) return true;

			if ( dictDatas.ContainsKey( key ) ) {
				return true;
			}

			return false;

		} catch ( System.Exception e ) {
			Debug.Log( e.ToString() );
			return true;
		}
	}

	public void setDatas(string key, Texture data) {
		try {
			if ( dictDatas != null ) {
				// Add throws on a duplicate key; the catch logs it and keeps the first texture.
				dictDatas.Add( key, data );
			}

		} catch ( System.Exception e ) {
			Debug.Log( e.ToString() );
		}
	}

	public void Unload( string key, bool allObjects )
	{
		try {
			if ( allObjects && dictDatas != null ) {
				dictDatas.Clear();
				dictDatas = null;

			} else {

				if ( dictDatas != null && dictDatas.TryGetValue( key, out Texture value ) ) {
					value = null;
					dictDatas.Remove( key );
				}
			}
		} catch ( System.Exception e ) {
			Debug.Log( e.ToString() );
		}
	}
}
