/*
 * Moves this transform around its parent in small steps to simulate hand shake. Each frame it
 * turns its heading toward a random target point on a circle and steps along that heading. Once it
 * gets within CATCH_R of the target, it rolls new random state and a new target. Start must run
 * first, so that _targetPos and _deg exist before Update steers by them. While ShakeEnabled is
 * false, the position snaps back to zero every frame.
 */
using UnityEngine;

///<summary>
/// カメラを揺らすクラス
///</summary>
public class csCameraShake : MonoBehaviour
{

	#region 定数

	

	/// <summary>
	/// 手振れマシン定数
	/// </summary>
	private const float CATCH_R = 10.0f;

	public float R { get { return _r; } }
	public float RecoilR { get { return _recoilR; } }
	public float Spd { get { return _spd; } }
	public float RecoilSpd { get { return _recoilSpd; } }
	public float RockAmount { get { return _rockAmount; } }
	public float RecoilRockAmount { get { return _recoilRockAmount; } }

	[SerializeField]
	float	_r					= 13.0f;        //手振れ標的の回転半径
	[SerializeField]
	float	_recoilR			= 19.0f;        //手振れ標的の回転半径(リコイル)
	[SerializeField]
	float	_spd				= 11.0f;        //手振れ移動速度
	[SerializeField]
	float	_recoilSpd			= 59.0f;        //手振れ移動速度(リコイル)
	[SerializeField]
	float	_rockAmount			= 1.6f;			//手振れの加速度
	[SerializeField]
	float	_recoilRockAmount	= 3.2f;			//手振れの加速度(リコイル)

	/// <summary>
	/// Target angle bands in degrees, paired by index: 85–95 and 265–275, so targets sit almost
	/// straight above or below the origin.
	/// </summary>
	private float[] _degMins = { 85f, 265f };
	private float[] _degMaxs = { 95f, 275f };

	const float USERECOIL_PER = 0.04f; 		//リコイル（跳ね上がり）発生率[0.0f～1.0f]

	#endregion

	#region プロパティ
	
	/// <summary>
	/// ShakeのON/OFF.
	/// </summary>
	public bool ShakeEnabled
	{
		get{ return _shakeEnabled; }
		set{ _shakeEnabled = value; }
	}
	
	#endregion
	
	#region 内部変数
	
	/// <summary>
	/// アニメーション中かどうか
	/// </summary>
	bool _isAnimating = false;

	[SerializeField]
	private bool _shakeEnabled = false;
	Vector2 _targetPos;
	float _deg;    //手振れ標的の現在の回転位置
	int _resetCnt;
	float _moveSpeed;	//移動速度
	bool _isClockwise;  //時計回転かどうか
	bool _isRecoil;		//リコイル状態か？

	#endregion
	
	#region イベント
	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
		
		// ResetRandoms runs before GetTargetPos, so the radius chosen for the first target matches
		// the rolled recoil state.
		_resetCnt = 0;
		ResetRandoms();
		_targetPos = GetTargetPos();
		
		_deg = GetTargetDeg();
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update ()
	{
		if(_shakeEnabled)
		{
			// Speed ramps up by 1 unit per second and is capped at the current mode's speed.
			_moveSpeed += 1f * Time.deltaTime;

			if( GetSpd() < _moveSpeed ){ _moveSpeed = GetSpd(); }

			float deg = GetTargetDeg();

			if( _isRecoil ){ _deg = deg; }
			else
			{
				// Turn rate grows with the angle gap, but the direction is fixed by _isClockwise.
				// Example: a 30° gap with _rockAmount 1.6 turns 48° per second.
				float degAdd = Mathf.Abs( deg - _deg ) * _rockAmount;
				_deg += ( _isClockwise ) ? -degAdd * Time.deltaTime : degAdd * Time.deltaTime;

				// Wraps the heading back into the range -180 to 180 after the step.
				if( _deg < -180 ){ _deg += 360; }
				if(  180 < _deg ){ _deg -= 360; }
			}

		    float rad = ( _deg / 180.0f ) * Mathf.PI;
			float x = Mathf.Cos( rad ) * _moveSpeed * Time.deltaTime;
			float y = Mathf.Sin( rad ) * _moveSpeed * Time.deltaTime;
			Vector3 loc = transform.localPosition;
			loc.x += x;
			loc.y += y;
			transform.localPosition = loc;

			if( CheckCatch() ){ ResetRandoms(); _targetPos = GetTargetPos(); }
		}
		else
		{
			transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// 標的を捉えたか接近判断
	/// </summary>
	/// <returns>捉えた/接近:true 捉えてない/接近でない:false</returns>
	bool CheckCatch()
	{
		float x = _targetPos.x - ( transform.localPosition.x );
		float y = _targetPos.y - ( transform.localPosition.y );
		float len = ( x * x ) + ( y * y );

		// Compares squared distances, so a catch means being closer than 10 units.
		return ( len < ( CATCH_R * CATCH_R ) );
	}

	void ResetRandoms()
	{
		// A recoil never follows another recoil; otherwise it has a 4% chance.
		_isRecoil = ( !_isRecoil ) && ( Random.Range( 0f, 1f ) < USERECOIL_PER );
		_isClockwise = ( Random.Range( 0f, 1f ) < 0.5f );
	    // Each new leg starts at 30–50% of full speed.
	    _moveSpeed = GetSpd() * Random.Range( 0.3f, 0.5f );
	}

	float GetSpd()
	{
		return ( !_isRecoil ) ? _spd : _recoilSpd;
	}

	Vector2 GetTargetPos()
	{
		bool retryFlg = false;

		_resetCnt ++;

		if(!retryFlg)
		{
			float r = ( !_isRecoil ) ? _r : _recoilR;
			float cos = 0;

			if( 0 < _degMins.Length && 0 < _degMaxs.Length )
			{
				int rtIdx = Random.Range( 0, Mathf.Min( _degMins.Length, _degMaxs.Length ) );
				// The angle is picked in degrees and converted to radians. For example, 90° with r
				// 13 gives the target (0, 13).
				float deg = Random.Range( _degMins[ rtIdx ], _degMaxs[ rtIdx ]);
				cos = ( deg / 180.0f ) * Mathf.PI;
			}
			else
			{
				// This fallback is used only if either angle array is empty.
				cos = csAssistFunc.genarateRandomValue(0f, 1f, Mathf.PI*2f);
			}
			
			return new Vector2(Mathf.Cos( cos ) * r, Mathf.Sin( cos ) * r);
		}
		
		return Vector2.zero;
	}
	
	float GetTargetDeg(){

	    float rad = Mathf.Atan2( _targetPos.y - ( transform.localPosition.y ), _targetPos.x - ( transform.localPosition.x ) );
	    // Atan2 returns -π to π, so the result is in degrees from -180 to 180, matching the wrap
	    // range.
	    float deg = ( rad / Mathf.PI ) * 180.0f;

	    return deg;
	}	
	
	#endregion

}
