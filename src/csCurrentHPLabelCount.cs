/*
 * Shows the player's HP clamped to 0..999 and plays a count-up from the last shown value each time
 * it changes.
 */
using UnityEngine;

/// <summary>
/// HP 라벨테이블 카운트.
/// </summary>
public class csCurrentHPLabelCount : MonoBehaviour
{
	[SerializeField]
	private csLabelCountupEffect _countupEffect;

	private int _hp = 0;

	private csGameManager	_gm = null;

	/// <summary>
	/// GameManager.
	/// </summary>
	/// <returns>The GameManager.</returns>
	public csGameManager GM
	{
		get
		{
			if(_gm == null)
			{	//매니저의 참조 정보가 없을 경우 찾는다.
				_gm = C.GM();
			}
			
			return _gm;
		}
	}

	public int HP
	{
		get
		{
			int hp = GM.GameInfo.StatusInfo.HP;
			return Mathf.Clamp(hp, 0, 999);
		}
	}

	private void Start()
	{
		// _hp is still 0 here, so the first play counts from 0 to the current HP, with the extra
		// arguments set.
		_countupEffect.Play((float)_hp, (float)HP, 0.0f, iTween.EaseType.linear, iTween.LoopType.none);

		_hp = HP;
	}

	private void Update()
	{
		UpdateView();
	}

	private void UpdateView()
	{
		// This is polled every frame, so each change of HP starts a new count-up.
		if(_hp != HP)
		{
			_countupEffect.Play((float)_hp, (float)HP);
			
			_hp = HP;
		}
	}
}
