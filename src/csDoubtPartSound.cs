/*
 * Plays the doubt-part sound effects by kind. Awake maps five of the seven kinds to file names.
 * Play ignores any kind that has no mapping or any call made while C.GM() is null. It plays the
 * sound at once, or after a delay through a coroutine.
 */
using System.Collections.Generic;
using UnityEngine;

public class csDoubtPartSound : MonoBehaviour {
	public enum SoundTypeKind
	{
		KeyKira,
		DoorCorrect,
		DoorInCorrect,
		DoorOpen,
		DoubtAction,
		Door_Explosion,
		Door_glass,
	}
	
	private Dictionary< SoundTypeKind, string > _fileNameDictionary;
	
	
	
	private void Awake()
	{
		_fileNameDictionary = new Dictionary<SoundTypeKind, string>();
		_fileNameDictionary.Add( SoundTypeKind.KeyKira, "se_doubtpart_keykira" );
		_fileNameDictionary.Add( SoundTypeKind.DoorCorrect, "se_doubtpart_correct" );
		_fileNameDictionary.Add( SoundTypeKind.DoorInCorrect, "se_doubtpart_incorrect" );
		_fileNameDictionary.Add( SoundTypeKind.DoorOpen, "se_doubtpart_dooropen" );
		// Door_Explosion and Door_glass get no entry, so Play returns without sound for them.
		_fileNameDictionary.Add( SoundTypeKind.DoubtAction, "se_doubtpart_doubt" );
	}
		
	public void Play( SoundTypeKind soundType, float delay = 0.0f )
	{
		if ( _fileNameDictionary.ContainsKey( soundType ) == false )		return;
		if ( C.GM() == null )												return;
		
		// A delay of zero or less plays at once. A positive delay runs a coroutine, which Unity
		// stops if this object is disabled or destroyed before it fires.
		if ( delay <= 0.0f )
			C.GM().SoundMgr.play("Project/Thief/Sound/DoubtPart/" + _fileNameDictionary[ soundType ]);
		else
			StartCoroutine( DelayPlay(soundType, delay) );
	}
	
	private System.Collections.IEnumerator DelayPlay(SoundTypeKind soundType, float delay)
	{
		yield return new WaitForSeconds( delay );
		C.GM().SoundMgr.play("Project/Thief/Sound/DoubtPart/" + _fileNameDictionary[ soundType ]);
	}
}
