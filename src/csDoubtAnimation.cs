using UnityEngine;
using System.Collections;

/// <summary>
/// Doubt success / failure effect shown over a character; it removes itself when played.
/// </summary>
public class csDoubtAnimation : MonoBehaviour
{
	[SerializeField]
	private float _playTime = 1.0f;

	private csTalkChar _talkChar;

	public void SetChar(csTalkChar talk)
	{
		_talkChar = talk;
		if (_talkChar != null)
		{
			Vector3 pos = this.transform.position;
			pos.x = _talkChar.transform.position.x;
			pos.y = _talkChar.transform.position.y;
			this.transform.position = pos;
		}
		StartCoroutine(removeAfterPlay());
	}

	private IEnumerator removeAfterPlay()
	{
		yield return new WaitForSeconds(_playTime);
		Destroy(this.gameObject);
	}
}
