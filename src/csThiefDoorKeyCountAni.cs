using UnityEngine;

/// <summary>
/// 抜け道を使用した時のアイコンアニメーション
/// </summary>
public class csThiefDoorKeyCountAni : MonoBehaviour {
	// インスペクター
	[SerializeField] private Animation	_anim;			// アニメーション


	/// <summary>
	/// アニメーション再生
	/// </summary>
	public void playAnimation(Transform target)
	{
		transform.position = target.position;
		_anim.clip = _anim.GetClip("UseDoorKey");
		// The clip's frame rate is set to zero before it plays.
		_anim.clip.frameRate = 0;
		_anim.Play();
	}
}
