/*
 * Base component for story view objects. It stores a priority, a DB column name, a translate name,
 * a hide flag, the previous sprite data and alpha animation settings. It makes sure a
 * csStoryTranslate exists on the same GameObject and subscribes updateForcingAlpha to that
 * component's evUpdateAlpha. The depth and alpha hooks are empty here and are meant to be
 * overridden by subclasses.
 */
using UnityEngine;

public class csStoryViewObjBase : MonoBehaviour
{
	public const float kTimeAlphaAnimation			= 0.5f;
	
	[SerializeField] private int _priority;

	[SerializeField] private string _dbColumnName;

	[SerializeField] protected bool _isAlphaAnimation;
	
	/// <summary>
	/// Starts at the default duration of 0.5 seconds.
	/// </summary>
	protected float _timeAlphaAnimation = kTimeAlphaAnimation;
	
	private csStoryTranslate _translate;

	
	[SerializeField] protected string _translateName;
	
	[SerializeField] protected bool _isHide			= true;
	
	protected SceneData.SpriteData _prevSpriteData;
	
	[SerializeField] protected string _prevOrgData	= string.Empty;

	public float TimeAlphaAnimation
	{
		get
		{
			return _timeAlphaAnimation;
		}
		set
		{
			// A negative value restores the 0.5 second default, and zero is accepted as is. For
			// example, setting -1 stores 0.5.
			if (value < 0) 
				_timeAlphaAnimation = kTimeAlphaAnimation;
			else 
				_timeAlphaAnimation = value;
		}
	}
	
	
	public int Priority
	{
		get { return _priority; }
	}

	public string DBColumnName
	{
		get { return _dbColumnName; }
		set { _dbColumnName = value; }
	}
	
	
	public bool IsHide
	{
		get { return _isHide; }
	}
	
	public bool IsAlphaAnimation
	{
		get { return _isAlphaAnimation; }
		set
		{
			// Turning the animation off snaps the alpha through updateAlpha to 0 when hidden or to
			// 1 when shown, before the flag is stored. Turning it on leaves the alpha unchanged.
			if (!value)
			{
				if (IsHide) 
					updateAlpha(0.0f);
				else 
					updateAlpha(1.0f);
			}
			_isAlphaAnimation = value;
			
		}
	}

	public csStoryTranslate Translate
	{
		get
		{
			// Creates or finds the translator on demand, the same way Awake does, so access before
			// Awake still gets a working component.
			if (_translate == null)
			{
				_translate = this.gameObject.GetComponent<csStoryTranslate>();
				if (_translate == null)
					_translate = this.gameObject.AddComponent<csStoryTranslate>();
				_translate.evUpdateAlpha += updateForcingAlpha;
				
			}
			return _translate;
		}
	}
	
	private void HandleevUpdateAlpha (Vector2 scale)
	{
	}


	public string TranslateName
	{
		get { return _translateName; }
		set { _translateName = value; }
	}
	

	public SceneData.SpriteData PrevSpriteData
	{
		get { return _prevSpriteData; }
		set { _prevSpriteData = value; }
	}
	
	public bool isSameToPrevSpriteData(SceneData.SpriteData data)
	{
		// Returns true only when data is non-empty, a previous record exists and all five fields
		// (Org, the three image filenames and shader) match by Equals. With no previous data the
		// result is false.
		bool ret = (
			!data.IsNullOrEmpty() 
			&& _prevSpriteData != null 
			&& _prevSpriteData.Org.Equals(data.Org) 
			&& _prevSpriteData.rearImgFilename.Equals(data.rearImgFilename) 
			&& _prevSpriteData.centerImgFilename.Equals(data.centerImgFilename) 
			&& _prevSpriteData.frontImgFilename.Equals(data.frontImgFilename)
			&& _prevSpriteData.shader.Equals(data.shader)
			);
		
		return ret;
	}

	public string PrevOrgData
	{
		get { return _prevOrgData; }
		set { _prevOrgData = value; }
	}
	
	protected virtual void Awake()
	{
		// Reuses an existing csStoryTranslate if present, otherwise adds one, then routes its
		// alpha events to updateForcingAlpha.
		_translate = this.gameObject.GetComponent<csStoryTranslate>();
		if (_translate == null)
			_translate = this.gameObject.AddComponent<csStoryTranslate>();
		_translate.evUpdateAlpha += updateForcingAlpha;
	}

	public virtual void setDepth(int depth)
	{
	}
	
	public virtual void updateForcingAlpha(float val)
	{
	}

	protected virtual void updateAlpha(float val)
	{
	}
	
	public void PlayTranslate()
	{
		// Goes through the Translate property, so a translator is created if it does not exist
		// yet.
		Translate.Play(TranslateName);
	}
}
