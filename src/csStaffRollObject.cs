/**
 * csStaffRollObject
 */
using UnityEngine;

/**
 * スタッフロール:スタッフロールオブジェクト基底クラス
 */
public class csStaffRollObject : MonoBehaviour {
	// 拡散メソッド等からアクセスしている変数
	private csStaffRollBase _staffRollData = null;	// スタッフロールデータ
	/// <summary>
	/// Opacity factor last computed by UpdateFrame. It starts at 0, and while the object is hidden
	/// because the frame is out of range it keeps the last value it was given.
	/// </summary>
	private float _baseAlpha = 0.0f;				// スタッフロールベースアルファ

	/**
	 * スタッフロールデータ
	 */
	public csStaffRollBase StaffRollData
	{
		get
		{
			return _staffRollData;
		}

		set
		{
			_staffRollData = value;
		}
	}

	/**
	 * スタッフロールベースアルファ
	 */
	public float BaseAlpha
	{
		get
		{
			return _baseAlpha;
		}
	}

	/**
	 * スタッフロールオブジェクト名称取得
	 * @param staffRollType タイプ
	 * @return 名称
	 */
	public static string GetStaffRollObjectName( csStaffRollBase.StaffRollTypeKind staffRollType )
	{
		// Maps each of the three drawable types to the prefab name declared on its subclass. None
		// or any other value falls through to an empty string, which GetStaffRollObject takes to
		// mean that nothing should be loaded.
		switch(staffRollType)
		{
		case csStaffRollBase.StaffRollTypeKind.Label:
			return csStaffRollLabel.kKEY_PREFABS_NAME;
			
		case csStaffRollBase.StaffRollTypeKind.Image:
			return csStaffRollImage.kKEY_PREFABS_NAME;
			
		case csStaffRollBase.StaffRollTypeKind.Sound:
			return csStaffRollSound.kKEY_PREFABS_NAME;
		}
		
		return string.Empty;
	}

	/**
	 * スタッフロールオブジェクト取得
	 * @param parent 親ゲームオブジェクト
	 * @param staffRollType タイプ
	 * @return ゲームオブジェクト
	 */
	public static GameObject GetStaffRollObject( GameObject parent, csStaffRollBase.StaffRollTypeKind staffRollType )
	{
		string name = GetStaffRollObjectName(staffRollType);

		GameObject ret = null;

		if(!string.IsNullOrEmpty(name))
		{
			// The prefab is looked up in the "StaffRoll" folder and attached under parent; for an
			// unmapped type ret stays null.
			ret = csAssistFunc.LoadTargetProjectPrefab(parent, "StaffRoll", name);
		}

		return ret;
	}

	/**
	 * スタッフロールオブジェクトアイテム取得
	 * @param parent 親ゲームオブジェクト
	 * @param staffRollType タイプ
	 * @return オブジェクトアイテム
	 */
	public static csStaffRollObject GetStaffRollItem( GameObject parent, csStaffRollBase.StaffRollTypeKind staffRollType )
	{
		GameObject obj = GetStaffRollObject(parent, staffRollType);

		csStaffRollObject ret = null;

		if(obj != null)
		{
			// The requested component must match the type, so a loaded prefab that lacks that
			// component still yields null here.
			switch(staffRollType)
			{
			case csStaffRollBase.StaffRollTypeKind.Label:
				ret = obj.GetComponent<csStaffRollLabel>();
				break;
				
			case csStaffRollBase.StaffRollTypeKind.Image:
				ret = obj.GetComponent<csStaffRollImage>();
				break;
				
			case csStaffRollBase.StaffRollTypeKind.Sound:
				ret = obj.GetComponent<csStaffRollSound>();
				break;
			}
		}
		
		return ret;
	}

	/**
	 * 初期化
	 * @param startFrame 開始フレーム
	 * @param nnnname パスファイル名(名称)
	 * @param delay 遅延時間(単位:フレーム)
	 * @param duration 持続時間(単位:フレーム)
	 * @param startPos 開始座標
	 * @param vec 座標変化量
	 * @param startScale 開始サイズ
	 * @param endScale 終了サイズ
	 * @param startRotation 開始角度
	 * @param endRotation 終了角度
	 * @param depth 深度
	 * @param staffRollType タイプ
	 * @param parameters パラメータ
	 */
	public void Init( float startFrame, string nnnname, float delay, float duration, Vector2 startPos, Vector2 vec, Vector2 startScale, Vector2 endScale, float startRotation, float endRotation, int depth, csStaffRollBase.StaffRollTypeKind staffRollType, string parameters )
	{
		// Forwards to the data object, so StaffRollData must already be assigned (csStaffRollSound
		// does this in its Awake).
		StaffRollData.Init(startFrame, nnnname, delay, duration, startPos, vec, startScale, endScale, startRotation, endRotation, depth, staffRollType, parameters);
	}

	/**
	 * データ複製
	 * @param info スタッフロールデータ
	 */
	public virtual void Copy( csStaffRollBase info )
	{
		StaffRollData.Copy(info);
	}
	
	/**
	 * 初期化
	 * @param csStaffRollBase データ
	 */
	public virtual void Init(csStaffRollBase info)
	{
		if(info == null)
		{
			// A null source becomes an inert record: type None, start frame -1, unit scales and
			// empty strings, so UpdateFrame will hide the object.
			Init (-1.0f, string.Empty, 0.0f, 0.0f, Vector2.zero, Vector2.zero, Vector2.one, Vector2.one, 0.0f, 0.0f, 0, csStaffRollBase.StaffRollTypeKind.None, string.Empty);
		}
		else
		{
			Init (info.StartFrame, info.Name, info.Delay, info.Duration, info.StartPos, info.Vec, info.StartScale, info.EndScale, info.StartRotation, info.EndRotation, info.Depth, info.StaffRollType, info.Params);
		}
	}

	/**
	 * 更新
	 * @param f フレームカウント
	 */
	public virtual void UpdateFrame(float f)
	{
		if(_staffRollData != null)
		{
			// Frame local to this entry; for example a global 130 with StartFrame 100 gives 30.
			float frame = (float)(f - _staffRollData.StartFrame);

			// With type None, or outside 0..Duration, the object is hidden and returns early, so
			// its position, scale and alpha keep their previous values.
			if(_staffRollData.StaffRollType == csStaffRollBase.StaffRollTypeKind.None || frame < 0.0 || _staffRollData.Duration < frame)
			{
				if(gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
				return;
			}

			float rate1 = frame / _staffRollData.Duration;
			// Half of Delay/Duration, but never below 0.1; for example Delay 40 and Duration 100
			// give 0.2.
			float delayRate = Mathf.Max((_staffRollData.Delay / _staffRollData.Duration) * 0.5f, 0.1f);
			// The numerator rises from 0 at the start to 0.5 at the midpoint and falls back to 0
			// at the end; dividing by (0.5 - delayRate) makes it reach 1 after delayRate of the
			// duration. Traced with Duration 100 and delayRate 0.2: frame 10 gives 0.1/0.3≈0.33,
			// frame 30 gives 1.0, frame 50 gives ≈1.67, so values above 1 occur in the middle
			// stretch.
			float rate2 = Mathf.Clamp01(0.5f - Mathf.Abs(0.5f - rate1)) / (0.5f - delayRate);

			_baseAlpha = rate2;

			// The object is active only while rate2 is nonzero: exactly at frame 0 or at frame ==
			// Duration the numerator is 0, so it is hidden.
			gameObject.SetActive(rate2 != 0.0f);

			// 座標
			Vector3 pos = Vector3.Lerp(_staffRollData.StartPos, _staffRollData.StartPos + _staffRollData.Vec, rate1);
			// x and y are rounded to whole units and z is preserved.
			gameObject.transform.localPosition = new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), gameObject.transform.localPosition.z);

			// スケール
			Vector3 scale = Vector3.Lerp(_staffRollData.StartScale, _staffRollData.EndScale, rate1);
			// Only x and y scale are interpolated; z scale is preserved.
			gameObject.transform.localScale = new Vector3(scale.x, scale.y, gameObject.transform.localScale.z);

			// Z軸回転
			csAssistFunc.RotationformSetZ(gameObject.transform, Mathf.Lerp(_staffRollData.StartRotation, _staffRollData.EndRotation, rate1));
		}
	}
}
