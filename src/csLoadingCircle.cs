/*
 * Rotates a spinner about its Z axis using a static phase shared by all instances. The angle is
 * snapped down to multiples of _interval degrees, so the spinner ticks in steps.
 */
using UnityEngine;

public class csLoadingCircle : MonoBehaviour
{
	[SerializeField] private UISprite _sprite;
	[SerializeField] private float _rotateSpeed = 1.0f;		// ローディング回転速度
	[SerializeField] private int _interval = 45;				// 回転位置
	private static float _deg = 0.0f;
	
	void Update()
	{
		Quaternion q = this.gameObject.transform.localRotation;
		
		_deg += _rotateSpeed * Time.deltaTime;
		if(1.0f < _deg)
		{
			_deg += -1.0f;
		}
		
		// ここがインターバル？
		float angleZ = 360.0f * _deg;
		if(0 < _interval)
		{
			// With an interval of 45, an angle of 100 degrees becomes 90.
			angleZ = ((int)angleZ / _interval) * _interval;
		}
		
		this.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angleZ);
	}
}
