/*
 * Fades a colour's alpha in, pulses it and fades it out while the coin counter reports an
 * animation, and copies the target slider's value to the other slider every frame. Update starts
 * the coroutine once each time the counter's animation flag turns on; clearing _isShow ends the
 * pulse loop and starts the fade-out.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// スティールコインカウンター
/// </summary>
public class csThiefCoinHoshiCountBarAnimation : MonoBehaviour {
	// インスペクタ
	[SerializeField] private csThiefCoinHoshiCount _counter;		// コインカウンター
	[SerializeField] private UISlider	_target;					// ターゲットのスライダー値
	[SerializeField] private UISlider	_my;						// 自分のスライダー値
	[SerializeField] private csColorUpdater	_color;					// 色
	
	
	/// <summary>
	/// Set when a pulse starts and cleared by Update as soon as the counter stops animating, which
	/// is what lets the coroutine leave its pulse loop.
	/// </summary>
	bool	_isShow;									// 表示フラグ
	

	//============================================================
	// MonoBehaviour
	//============================================================

	/// <summary>
	/// Start
	/// </summary>
	private void Start ()
	{
	}


	/// <summary>
	/// 毎フレーム毎の処理
	/// </summary>
	void Update ()
	{
		// 表示フラグセット
		if (_counter.IsAnimationNow)
		{
			if (!_isShow)
			{
				_isShow = true;
				// Stopping the earlier coroutine first keeps two coroutines from changing the same
				// alpha when a new animation starts during a fade-out.
				StopAllCoroutines();
				StartCoroutine(showAnimation());
			}
		}
		else
		{
			_isShow = false;
		}
		
		// スライダー値
		_my.value = _target.value;
	}
	
	
	/// <summary>
	/// 表示アニメーション
	/// </summary>
	IEnumerator showAnimation()
	{
		_color.a = 0.0f;
		yield return null;
		
		// 透明度↑
		while(_color.a < 0.7f)
		{
			// Alpha rises at 1.4 per second, so going from 0 to 0.7 takes about half a second.
			_color.a += 0.7f * Time.deltaTime * 2f;
			yield return null;
		}
		
		bool	plus = false;
		while(_isShow)
		{
			if (plus)
			{
				_color.a += 0.7f * Time.deltaTime * 2f;
				if(_color.a >= 0.7f)
				{
					plus = false;
				}
			}
			else
			{
				_color.a -= 0.7f * Time.deltaTime * 2f;
				// Pulses between about 0.45 and 0.7; at 1.4 per second each half-swing of 0.25
				// lasts about 0.18 seconds.
				if(_color.a < 0.45f)
				{
					plus = true;
				}
			}
			yield return null;
		}
		
		// 透明度↓
		while(_color.a > 0.0f)
		{
			_color.a -= 0.7f * Time.deltaTime * 2f;
			yield return null;
		}
		_color.a = 0.0f;
		_isShow = false;
	}
}
