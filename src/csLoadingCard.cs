/*
 * Spins a two-sided card around its Y axis, with a rotation phase that all instances share
 * statically. Each frame the phase advances by the base speed plus a random extra and is turned
 * into an angle. SetDepth shows the front sprite while the card faces the viewer and the back
 * sprite otherwise, and draws a new random extra each time the visible face changes.
 */
using UnityEngine;

public class csLoadingCard : MonoBehaviour
{
	private const float kAMOUNT_SPD		= 0.1f;
	private const int kFRONT_DEPTH 		= 1201;
	private const int KBACK_DEPTH 		= 1200;
	[SerializeField] private UISprite _spriteFront;
	[SerializeField] private UISprite _spriteBack;
	[SerializeField] private float _rotateSpeed = 0.2f;
	public float rotateX = 0.0f;	// 反る深さ
	public float rotateZ = -20.0f;	// 回転位置
	private static float sRotateY = 0.0f;
	
	
	float mRanSpeed;	// いろいろ得て回転速度
	
	void Awake()
	{
		ResetSpeed(kAMOUNT_SPD);		
	}
	
	void Update()
	{
		Quaternion q = this.gameObject.transform.localRotation;
		
		sRotateY += (_rotateSpeed + mRanSpeed) * Time.deltaTime;
		if(1.0f < sRotateY)
		{
			sRotateY += -1.0f;
		}
		
		// 仕組み
		float angleY = 360.0f * sRotateY;
		
		this.gameObject.transform.localRotation = Quaternion.Euler(rotateX, angleY, rotateZ);
		
		SetDepth(angleY);
	}
	
	private void SetDepth(float angleY)
	{
		// The front faces the viewer below 90 degrees and from 270 degrees up.
		if((angleY < 90.0f ) || (270.0f <= angleY))
		{
			if((_spriteFront.depth != kFRONT_DEPTH) && (_spriteBack.depth != KBACK_DEPTH))
			{
				_spriteFront.depth = kFRONT_DEPTH;
				_spriteBack.depth = KBACK_DEPTH;
				ResetSpeed(kAMOUNT_SPD);
			}
		}
		else
		{
			if((_spriteFront.depth != KBACK_DEPTH) && (_spriteBack.depth != kFRONT_DEPTH))
			{
				_spriteFront.depth = KBACK_DEPTH;
				_spriteBack.depth = kFRONT_DEPTH;
				ResetSpeed(-kAMOUNT_SPD);
			}
		}

		_spriteFront.gameObject.SetActive(_spriteFront.depth == kFRONT_DEPTH);
		_spriteBack.gameObject.SetActive(_spriteBack.depth == kFRONT_DEPTH);
	}
	
	void ResetSpeed (float spd)
	{
		// GetChaos bends a 0–1 value while keeping it in 0–1: 0.25 becomes 0.375 and 0.75 becomes
		// 0.625. The extra speed is therefore up to ±0.1, positive on the front half and negative
		// on the back half.
		mRanSpeed = spd * GetChaos(Random.Range (0.0f, 1.0f));
	}
	
	float GetChaos (float val)
	{
		if (val < 0.5f)
		{
			return val + 2.0f*val*val;
		}
		
		return val - 2.0f*(1.0f - val)*(1.0f - val);
	}
	
	
	
}
