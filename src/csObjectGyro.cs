/*
 * Tilts this object's local rotation from the device gyroscope. Each frame, the attitude
 * quaternion's components are scaled by _amount and a per-axis maximum, swapped in landscape, and
 * clamped to plus or minus that maximum. They are then measured against a baseline captured on the
 * first frame, so the device pose at that moment maps to zero rotation.
 */
using UnityEngine;

/// <summary>
/// ジャイロを制御するためのスクリプト
/// </summary>
public class csObjectGyro : MonoBehaviour
{
	[SerializeField]
	// ジャイロの制御情報を保持する
	private Vector3 _gyroPos = new Vector3();
	private bool _isInitOffset = false;
	private Vector3 _offsetGyro = new Vector3();

	[SerializeField]
	// ジャイロの影響度
	private float _amount = 1.0f;
	
	[SerializeField]
	// 回転X軸の最大値
	private float _maxRotationX = 2.0f;
	
	[SerializeField]
	// 回転Y軸の最大値
	private float _maxRotationY = 5.0f;

    [SerializeField]
    // 回転Z軸の最大値
    private float _maxRotationZ = 1.0f;

    void Start()
	{
		// The gyroscope must be enabled here, or Input.gyro.attitude gives no live readings.
		Input.gyro.enabled = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		// ジャイロの姿勢情報を取得し制御情報を更新する
		Quaternion inputQ = Input.gyro.attitude;
		if (csOrientChekcer.IsPortrait) {
			this._gyroPos.x = inputQ.x * this._amount * _maxRotationX;
			this._gyroPos.y = inputQ.y * this._amount * _maxRotationY;
            this._gyroPos.z = inputQ.z * this._amount * _maxRotationZ;
		} else {
			// In landscape, the x and y components feed the opposite axes, so X rotation follows
			// inputQ.y.
			this._gyroPos.x = inputQ.y * this._amount * _maxRotationX;
			this._gyroPos.y = inputQ.x * this._amount * _maxRotationY;
            this._gyroPos.z = inputQ.z * this._amount * _maxRotationZ;
		}
		
		// 制御情報が制限値には制限値の値を挿入する
		if(_maxRotationX < _gyroPos.x ) _gyroPos.x = _maxRotationX;
		// Components of the unit attitude quaternion lie in -1..1, so clamping matters only when
		// _amount exceeds 1. With _amount 2 and _maxRotationX 2, an inputQ.x of 0.8 gives 3.2,
		// which is clamped to 2.
		if(_gyroPos.x < -_maxRotationX ) _gyroPos.x = -_maxRotationX;

		if(_maxRotationY < _gyroPos.y ) _gyroPos.y = _maxRotationY;
		if(_gyroPos.y < -_maxRotationY ) _gyroPos.y = -_maxRotationY;

        if(_maxRotationZ < _gyroPos.z ) _gyroPos.z = _maxRotationZ;
        if(_gyroPos.z < -_maxRotationZ ) _gyroPos.z = -_maxRotationZ;

        // The first frame after Start or ResetOffset stores the current values as the baseline
        // that later frames subtract.
        if(!this._isInitOffset)
        {
            this._offsetGyro.x = _gyroPos.x;
            this._offsetGyro.y = _gyroPos.y;
            this._offsetGyro.z = _gyroPos.z;

            this._isInitOffset = true;
        }

        // Only the X and Y differences from the baseline are applied; Z rotation is passed as 0.
        this.gameObject.transform.localRotation = Quaternion.Euler(_gyroPos.x - _offsetGyro.x, _gyroPos.y - _offsetGyro.y, 0);
	}

    public void ResetOffset()
    {
        // Makes the next Update take the current pose as the new zero.
        this._isInitOffset = false;
    }
}
