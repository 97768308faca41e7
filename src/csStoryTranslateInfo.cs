/*
 * Describes one tween step, covering position, Z rotation, scale and alpha from and to values,
 * with timing, easing and looping. Values come from Init or from a string dictionary of key/value
 * settings. The first dictionary is kept as _dictionary, and a later one is kept as _subValues.
 * AdjustPosition turns the stored to-position into an offset from a target's current local
 * position. For chain loop types, NextSubKey walks the sub-keys parsed from the loop_type text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csStoryTranslateInfo
{
	/// <summary>
	/// none, loop and pingPong use 0 to 2, the same numbers as iTween.LoopType, so the two enums
	/// cast into each other by value; chain and chainLoop exist only here.
	/// </summary>
	public enum TranslateLoopType
	{
		none = 0,
		loop,
		pingPong,
		chain,
		chainLoop,
	}

	#region Member

	protected string _animationKey;
	protected float _duration;
	protected float _delay;
	protected iTween.EaseType _easeType;
	protected string _loopTypeStr;
	protected int _currentIndex;
	protected string _currentSubKey;
	protected List<string> _loopTypeSubKeys;
	protected TranslateLoopType _loopType;
	protected Vector3 _toPos;
	protected Vector3 _fromPos;
	protected float _toRotateZ;
	protected float _fromRotateZ;
	protected Vector3 _toScale;
	protected Vector3 _fromScale;
	protected float _toAlpha;
	protected float _fromAlpha;
	protected Dictionary<string, string> _dictionary;
	protected Dictionary<string, string> _subValues;

	#endregion

	#region Class functions

	public csStoryTranslateInfo()
	{
	}

	public string AnimationKey
	{
		get { return _animationKey; }
		set { _animationKey = value; }
	}

	public float Duration
	{
		get { return _duration; }
		set { _duration = value; }
	}

	public float Delay
	{
		get { return _delay; }
		set { _delay = value; }
	}

	public iTween.EaseType EaseType
	{
		get { return _easeType; }
	}

	protected string LoopTypeStr
	{
		get { return _loopTypeStr; }
		set { _loopTypeStr = value; }
	}

	public string CurrentSubKey
	{
		get { return _currentSubKey; }
	}

	public List<string> LoopTypeSubKeys
	{
		get { return _loopTypeSubKeys; }
	}

	public TranslateLoopType OriginalLoopType
	{
		get { return _loopType; }
	}

	/// <summary>
	/// chain is reported to iTween as none, so a chained step plays once and the chain is advanced
	/// through NextSubKey; the other values are cast across by number.
	/// </summary>
	public iTween.LoopType LoopType
	{
		get
		{
			if (_loopType == TranslateLoopType.chain) { return iTween.LoopType.none; }
			return (iTween.LoopType)_loopType;
		}
		set
		{
			this._loopType = (TranslateLoopType)value;
		}
	}

	public Vector3 ToPos
	{
		get { return _toPos; }
		set { _toPos = value; }
	}

	public Vector3 FromPos
	{
		get { return _fromPos; }
		set { _fromPos = value; }
	}

	public float ToRotateZ
	{
		get { return _toRotateZ; }
		set { _toRotateZ = value; }
	}

	public float FromRotateZ
	{
		get { return _fromRotateZ; }
		set { _fromRotateZ = value; }
	}

	public Vector3 ToScale
	{
		get { return _toScale; }
		set { _toScale = value; }
	}

	public Vector3 FromScale
	{
		get { return _fromScale; }
		set { _fromScale = value; }
	}

	public float ToAlpha
	{
		get { return _toAlpha; }
		set { _toAlpha = value; }
	}

	public float FromAlpha
	{
		get { return _fromAlpha; }
		set { _fromAlpha = value; }
	}

	public Dictionary<string, string> Dictionary
	{
		get { return _dictionary; }
	}

	public Dictionary<string, string> SubValues
	{
		get { return _subValues; }
	}

	/// <summary>
	/// Each sub-value is written as key=value followed by a comma; with no sub-values the text ends
	/// in "SUBVALUES:NONE".
	/// </summary>
	public virtual string Description()
	{
		string descript;

		descript = "DURATION:" + Duration + ","
		         + "DELAY:" + Delay + ","
		         + "EASETYPE:" + EaseType + ","
		         + "LOOPTYPE:" + LoopType + ","
		         + "TOPOS:" + ToPos + ","
		         + "FROMPOS:" + FromPos + ","
		         + "TOROTATEZ:" + ToRotateZ + ","
		         + "FROMROTATEZ:" + FromRotateZ + ","
		         + "TOSCALE:" + ToScale + ","
		         + "FROMSCALE:" + FromScale + ","
		         + "TOALPHA:" + ToAlpha + ","
		         + "FROMALPHA:" + FromAlpha + ","
		         + "SUBVALUES:";

		if (SubValues != null && 0 < SubValues.Count)
		{
			foreach (string key in SubValues.Keys)
			{
				descript += key + "=" + SubValues[key] + ",";
			}
		}
		else
		{
			descript += "NONE";
		}

		return descript;
	}

	/// <summary>
	/// Resets to a neutral tween, with scale (1,1,1) and alpha 1. It leaves _animationKey, the loop
	/// type string, the sub-key list, the current index and the current sub-key as they were.
	/// </summary>
	public virtual void Clear()
	{
		_duration = 0.0f;
		_delay = 0.0f;
		_easeType = iTween.EaseType.linear;
		_loopType = TranslateLoopType.none;
		_toPos = Vector3.zero;
		_fromPos = Vector3.zero;
		_toRotateZ = 0.0f;
		_fromRotateZ = 0.0f;
		_toScale = Vector3.one;
		_fromScale = Vector3.one;
		_toAlpha = 1.0f;
		_fromAlpha = 1.0f;
		_dictionary = null;
		_subValues = null;
	}

	/// <summary>
	/// The loop type goes through the LoopType setter, which casts the iTween value by number.
	/// </summary>
	public void Init(float duration, float delay, iTween.EaseType easeType, iTween.LoopType loopType, Vector3 toPos, Vector3 fromPos, float toRotateZ, float fromRotateZ, Vector3 toScale, Vector3 fromScale, float toAlpha, float fromAlpha)
	{
		Clear();

		_duration = duration;
		_delay = delay;
		_easeType = easeType;
		LoopType = loopType;
		_toPos = toPos;
		_fromPos = fromPos;
		_toRotateZ = toRotateZ;
		_fromRotateZ = fromRotateZ;
		_toScale = toScale;
		_fromScale = fromScale;
		_toAlpha = toAlpha;
		_fromAlpha = fromAlpha;
	}

	public void Init(Dictionary<string, string> dic)
	{
		Clear();
		SetDictionary(dic);
	}

	/// <summary>
	/// Only keys present in dic overwrite the current values, so calling Clear first, as Init does,
	/// resets the rest. ease_type and loop_type go through Enum.Parse, which is case-sensitive and
	/// throws on an unknown name.
	/// </summary>
	public virtual void SetDictionary(Dictionary<string, string> dic)
	{
		if (dic == null || dic.Count == 0)
		{
			return;
		}

		if (dic.ContainsKey("duration"))
		{
			_duration = csAssistFunc.ToFloat(dic["duration"]);
		}

		if (dic.ContainsKey("delay"))
		{
			_delay = csAssistFunc.ToFloat(dic["delay"]);
		}

		if (dic.ContainsKey("ease_type"))
		{
			_easeType = (iTween.EaseType)System.Enum.Parse(typeof(iTween.EaseType), dic["ease_type"]);
		}

		if (dic.ContainsKey("loop_type"))
		{
			_loopTypeStr = dic["loop_type"];

			// "chainLoop(a,b)" yields "chainLoop" here, and the sub-keys come from
			// csAssistFunc.GetSubKeys on the full text. The current sub-key is set only if at
			// least one is found.
			string rawLoopType = _loopTypeStr.Split('(')[0];
			if (rawLoopType.Equals("chain") || rawLoopType.Equals("chainLoop"))
			{
				_loopTypeSubKeys = csAssistFunc.GetSubKeys(_loopTypeStr);
				_loopType = (TranslateLoopType)System.Enum.Parse(typeof(TranslateLoopType), rawLoopType);
				if (0 < _loopTypeSubKeys.Count)
				{
					_currentIndex = 0;
					_currentSubKey = _loopTypeSubKeys[0];
				}
			}
			else
			{
				_loopType = (TranslateLoopType)System.Enum.Parse(typeof(TranslateLoopType), rawLoopType);
			}
		}

		if (dic.ContainsKey("to_pos_x"))
		{
			_toPos.x = csAssistFunc.ToFloat(dic["to_pos_x"]);
		}

		if (dic.ContainsKey("to_pos_y"))
		{
			_toPos.y = csAssistFunc.ToFloat(dic["to_pos_y"]);
		}

		if (dic.ContainsKey("to_pos_z"))
		{
			_toPos.z = csAssistFunc.ToFloat(dic["to_pos_z"]);
		}

		if (dic.ContainsKey("from_pos_x"))
		{
			_fromPos.x = csAssistFunc.ToFloat(dic["from_pos_x"]);
		}

		if (dic.ContainsKey("from_pos_y"))
		{
			_fromPos.y = csAssistFunc.ToFloat(dic["from_pos_y"]);
		}

		if (dic.ContainsKey("from_pos_z"))
		{
			_fromPos.z = csAssistFunc.ToFloat(dic["from_pos_z"]);
		}

		if (dic.ContainsKey("to_rotate_z"))
		{
			_toRotateZ = csAssistFunc.ToFloat(dic["to_rotate_z"]);
		}

		if (dic.ContainsKey("from_rotate_z"))
		{
			_fromRotateZ = csAssistFunc.ToFloat(dic["from_rotate_z"]);
		}

		// Only the x and y of scale are read from the dictionary; z stays at the 1 that Clear set.
		if (dic.ContainsKey("to_scale_x"))
		{
			_toScale.x = csAssistFunc.ToFloat(dic["to_scale_x"]);
		}

		if (dic.ContainsKey("to_scale_y"))
		{
			_toScale.y = csAssistFunc.ToFloat(dic["to_scale_y"]);
		}

		if (dic.ContainsKey("from_scale_x"))
		{
			_fromScale.x = csAssistFunc.ToFloat(dic["from_scale_x"]);
		}

		if (dic.ContainsKey("from_scale_y"))
		{
			_fromScale.y = csAssistFunc.ToFloat(dic["from_scale_y"]);
		}

		if (dic.ContainsKey("to_alpha"))
		{
			_toAlpha = csAssistFunc.ToFloat(dic["to_alpha"]);
		}

		if (dic.ContainsKey("from_alpha"))
		{
			_fromAlpha = csAssistFunc.ToFloat(dic["from_alpha"]);
		}

		// The first dictionary applied after Clear is copied to _dictionary; each later call
		// replaces _subValues with a copy of the newer one.
		if (_dictionary == null)
		{
			_dictionary = new Dictionary<string, string>(dic);
		}
		else
		{
			_subValues = new Dictionary<string, string>(dic);
		}
	}

	public void AdjustPosition(GameObject target)
	{
		AdjustToPos(target);
		AdjustFromPos(target);
	}

	/// <summary>
	/// Makes ToPos an offset from the target, so a local position of (10,0,0) with ToPos (5,2,0)
	/// gives (15,2,0). Calling it twice adds the offset twice.
	/// </summary>
	protected virtual void AdjustToPos(GameObject target)
	{
		Vector3 adjustPos = target.transform.localPosition;
		adjustPos.x += ToPos.x;
		adjustPos.y += ToPos.y;
		adjustPos.z += ToPos.z;

		ToPos = adjustPos;
	}

	/// <summary>
	/// Keeps an explicit from-position; otherwise the tween starts where the target is now.
	/// </summary>
	protected virtual void AdjustFromPos(GameObject target)
	{
		if (!ContainFromPos())
		{
			FromPos = target.transform.localPosition;
		}
	}

	/// <summary>
	/// When _dictionary is set, it must contain all three to_pos keys, or the indexer throws
	/// KeyNotFoundException. If neither dictionary reports a position, a to-position of exactly
	/// (0,0,0) counts as absent. ContainFromPos follows the same rules for the from_pos keys.
	/// </summary>
	public bool ContainToPos()
	{
		bool result1 = false;
		bool result2 = false;

		if (_dictionary != null)
		{
			result1 = !string.IsNullOrEmpty(_dictionary["to_pos_x"])
			          && !string.IsNullOrEmpty(_dictionary["to_pos_y"])
			          && !string.IsNullOrEmpty(_dictionary["to_pos_z"]);
		}

		if (_subValues != null)
		{
			result2 = _subValues.ContainsKey("to_pos_x")
			          && _subValues.ContainsKey("to_pos_y")
			          && _subValues.ContainsKey("to_pos_z");
		}

		if (result1 || result2)
		{
			return true;
		}

		return !(_toPos.Equals(Vector3.zero));
	}

	public bool ContainFromPos()
	{
		bool result1 = false;
		bool result2 = false;

		if (_dictionary != null)
		{
			result1 = !string.IsNullOrEmpty(_dictionary["from_pos_x"])
			          && !string.IsNullOrEmpty(_dictionary["from_pos_y"])
			          && !string.IsNullOrEmpty(_dictionary["from_pos_z"]);
		}

		if (_subValues != null)
		{
			result2 = _subValues.ContainsKey("from_pos_x")
			          && _subValues.ContainsKey("from_pos_y")
			          && _subValues.ContainsKey("from_pos_z");
		}

		if (result1 || result2)
		{
			return true;
		}

		return !(_fromPos.Equals(Vector3.zero));
	}

	/// <summary>
	/// Needs the sub-key list that a chain loop type creates. With keys [a,b] and a current, the
	/// first call gives b. The next call gives null for chain and a for chainLoop. For chain the
	/// index stays at the end, so later calls keep returning null.
	/// </summary>
	public string NextSubKey()
	{
		int next = _currentIndex + 1;

		if (next < _loopTypeSubKeys.Count)
		{
			_currentIndex = next;
			_currentSubKey = _loopTypeSubKeys[next];
		}
		else
		{
			if (OriginalLoopType == TranslateLoopType.chainLoop)
			{
				_currentIndex = 0;
				_currentSubKey = _loopTypeSubKeys[0];
			}
			else
			{
				_currentSubKey = null;
			}
		}

		return _currentSubKey;
	}

	#endregion
}
