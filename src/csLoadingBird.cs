/*
 * Animates a texture by stepping its UV rectangle across an 11-frame horizontal strip. Timers and
 * offsets live in static arrays indexed by _index, so every instance with the same index shows the
 * same frame, including instances created later.
 */
using UnityEngine;

public class csLoadingBird : MonoBehaviour {

	static float[] _timer = {0f, -0.06f, -0.12f};	// timerがstatic ( 1枚だけ回転しているように見せるので )
	float _delay = 0.06f;							// 次のループへの待ち時間
	static float[] _x = new float[3];
	
	[SerializeField] UITexture _tex;
	[SerializeField] int _index;
	[SerializeField] float _rotateSpeed = 0.2f;

	// Use this for initialization
	void Awake() {
		if (_tex == null)
		{
			_tex = gameObject.GetComponent<UITexture>();
		}
		_tex.uvRect = new Rect(_x[_index], _tex.uvRect.y, _tex.uvRect.width, _tex.uvRect.height);
	}
	
	// Update is called once per frame
	void Update () {
		_timer[_index] += Time.deltaTime;

		if(_timer[_index] > _rotateSpeed) {
			_timer[_index] -= _rotateSpeed;

			// Each step moves the UV offset by 1/11 of the texture width, and the offset wraps to
			// 0 once it reaches 1.
			_x[_index] += 1.0f / 11.0f;

			if(_x[_index] >= 1.0f) {
				_x[_index] = 0f;
			}
			_tex.uvRect = new Rect(_x[_index], _tex.uvRect.y, _tex.uvRect.width, _tex.uvRect.height);
		}
	}
}
