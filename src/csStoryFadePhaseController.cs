/*
 * Plays full-screen story transitions that either cover the screen with a grid of tinted NGUI
 * sprites or run a shader effect over a captured screenshot. LoadAnimations fetches a csFadeInfo
 * for each key from the game manager and, for non-capture types, builds its hidden sprite grid.
 * StartFadeIn or StartFadeOut then claims mCurrentFadeInfo, and only one transition runs at a time
 * until evEnd clears it. Sprite fades are tweened through evUpdate, while capture fades wait for
 * csScreenCapture to deliver a texture to evResultCapture and are then tweened through
 * evUpdateCapture. preCapture can take the screenshot ahead of a capture fade-in, and
 * RemoveAnimations destroys the grids when the set is finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csStoryFadePhaseController : MonoBehaviour
{
	/// <summary>
	/// Holds one transition's settings parsed from string pairs and, for sprite types, the grid
	/// built by MakeSprites. Its sprite lookups read the controller's static atlas and name fields,
	/// so a controller's Awake must have run before MakeSprites.
	/// </summary>
	public class csFadeInfo
	{
		/// <summary>
		/// The TYPE_ members are numeric boundaries, not playable types. isFadeIn, isFadeOut and
		/// the capture checks compare against them, so fadein is 1, capturein 7, fadeout 19 and
		/// captureout 25. A new member must sit inside its group without shifting the boundaries'
		/// numbers.
		/// </summary>
		public enum FadeType
		{
			TYPE_FADEIN = 0,
			fadein,
			fadein_spd,
			flashin,
			flashin_spd,
			fadein_stars,

			TYPE_FADEIN_CAPTURE = 6,
			capturein,
			wavein,
			twirlin,
			mosaicin,
			brightextractin,
			bluroutsidein,
			invertin,
			blurin,
			tvnoisein,
			curlin,
			smoothingin,
		
			TYPE_FADEOUT = 18,
			fadeout,
			fadeout_spd,
			flashout,
			flashout_spd,
			fadeout_stars,
			
			TYPE_FADEOUT_CAPTURE = 24,
			captureout,
			waveout,
			twirlout,
			mosaicout,
			brightextractout,
			bluroutsideout,
			invertout,
			blurout,
			tvnoiseout,
			curlout,
			smoothingout,
		}
	
		/// <summary>
		/// Cast straight to UISprite.FillDirection in MakeSprites, so the first five numbers must
		/// match that enum. None is never cast: it leaves the sprite's own fill direction, and
		/// evUpdate holds fillAmount at 1 for it.
		/// </summary>
		public enum FillDirection 
		{
			Horizontal = 0,
			Vertical = 1,
			Radial90 = 2,
			Radial180 = 3,
			Radial360 = 4,
			None = 5,
		}
	
		int mIdx;
		string mKey; 
		float mDuration; 
		float mDelay;
		FadeType mFType;
		iTween.EaseType miTweenEaseType;
		float mOffsetX;
		float mOffsetY;
		float mRotateZ;
		float mR;
		float mG;
		float mB;
		bool mIsReverseH;
		bool mIsReverseV;
		bool mIsUseAlpha;
		int mSplitH;
		int mSplitV;
		bool mDispersion;
		int mWaves;
		FillDirection mFillDirection;
		bool mInvertFill;

		/// <summary>
		/// Indexed as mSprites[row][column], with SplitV+1 rows and SplitH+1 columns. It stays null
		/// until MakeSprites succeeds, which RemoveAnimations and DoHideAllFadeOutObjects check
		/// before touching the grid.
		/// </summary>
		List<List<UISprite>> mSprites;
		Vector2 mSize;
		Vector2 mCellSize;

		public int Idx { get { return mIdx; } }
		public string Key { get { return mKey; } }
		public float Duration { get { return mDuration; } }
		public float Delay { get { return mDelay; } }
		public FadeType FType { get { return mFType; } }
		public iTween.EaseType iTweenEaseType { get { return miTweenEaseType; } }
		public float OffsetX { get { return mOffsetX; } }
		public float OffsetY { get { return mOffsetY; } }
		public float RotateZ { get { return mRotateZ; } }
		public float R { get { return mR; } }
		public float G { get { return mG; } }
		public float B { get { return mB; } }
		public bool IsReverseH { get { return mIsReverseH; } }
		public bool IsReverseV { get { return mIsReverseV; } }
		public bool IsUseAlpha { get { return mIsUseAlpha; } }
		public int SplitH { get { return mSplitH; } }
		public int SplitV { get { return mSplitV; } }
		public bool Dispersion { get { return mDispersion; } }
		public int Waves { get { return mWaves; } }
		public FillDirection Direction { get { return mFillDirection; } }
		public bool InvertFill { get { return mInvertFill; } }
		public List<List<UISprite>> Sprites { get { return mSprites; } }
		public Vector2 Size { get { return mSize; } }
		public Vector2 CellSize { get { return mCellSize; } }

		/// <summary>
		/// fade_type values from 1 through 17 count as fade-in and anything above 18 as fade-out,
		/// so every capture type is also a fade-in or a fade-out.
		/// </summary>
		public bool isFadeIn { get {return ((int)FadeType.TYPE_FADEIN < (int)mFType && (int)mFType < (int)FadeType.TYPE_FADEOUT); } }
		public bool isFadeOut { get {return (int)FadeType.TYPE_FADEOUT < (int)mFType ; } }
		public bool isCapture { get { return (isFadeInCapture || isFadeOutCapture); } }
		public bool isFadeInCapture { get {return ((int)FadeType.TYPE_FADEIN_CAPTURE < (int)mFType && (int)mFType < (int)FadeType.TYPE_FADEOUT); } }
		public bool isFadeOutCapture { get {return (int)FadeType.TYPE_FADEOUT_CAPTURE < (int)mFType; } }
	
		/// <summary>
		/// Names the shader looked up in evResultCapture; capturein, captureout and all sprite
		/// types give an empty string.
		/// </summary>
		public string ShaderKey 
		{
			get 
			{
				switch (mFType) 
				{
				case FadeType.wavein:
				case FadeType.waveout: return "Wave"; break;
				case FadeType.twirlin:
				case FadeType.twirlout: return "Twirl"; break;
				case FadeType.mosaicin:
				case FadeType.mosaicout: return "Mosaic"; break;
				case FadeType.brightextractin:
				case FadeType.brightextractout: return "BrightExtract"; break;
				case FadeType.bluroutsidein :
				case FadeType.bluroutsideout: return "BlurOutside"; break;
				case FadeType.invertin:
				case FadeType.invertout: return "Invert"; break;
				case FadeType.blurin:
				case FadeType.blurout: return "Blur"; break;
				case FadeType.tvnoisein:
				case FadeType.tvnoiseout: return "TVNoise"; break;
				case FadeType.curlin:
				case FadeType.curlout: return "CurlPage"; break;
				case FadeType.smoothingin:
				case FadeType.smoothingout: return "Smoothing"; break;
				default: return string.Empty; break;
				}
			}
		}

		/// <summary>
		/// Sets the defaults applied before parsing: white tint, one wave, horizontal fill, no
		/// splits. mIdx and the size fields keep whatever they held.
		/// </summary>
		public void Clear()
		{
			mKey = string.Empty;
			mDuration = 0f;
			mDelay = 0f;
			mFType = FadeType.fadein;
			miTweenEaseType = iTween.EaseType.linear;
			mOffsetX = mOffsetY = mRotateZ = 0f;
			mR = mG = mB = 1f;
			mIsReverseH = mIsReverseV = mIsUseAlpha = false;
			mSplitH = mSplitV = 0;
			mDispersion = false;
			mWaves = 1;
			mFillDirection = FillDirection.Horizontal;
			mInvertFill = false;
			mSprites = null;
		}

		public void InitWithDictionary(Dictionary<string, string> dic)
		{
			this.Clear();
			this.SetDictionary(dic);
		}

		/// <summary>
		/// Overwrites only the fields whose keys are present, so it can also patch an entry already
		/// initialised. Enum names go through Enum.Parse, which is case-sensitive here and throws
		/// on a name it does not know. Flags are true for any nonzero integer.
		/// </summary>
		public void SetDictionary(Dictionary<string, string> dic)
		{
			if(dic.ContainsKey("idx"))
				mIdx = csAssistFunc.ToInt(dic["idx"]);
			if(dic.ContainsKey("key"))
				mKey = dic["key"];
			if(dic.ContainsKey("duration"))
				mDuration = csAssistFunc.ToFloat(dic["duration"]);
			if(dic.ContainsKey("delay"))
				mDelay = csAssistFunc.ToFloat(dic["delay"]);
			if(dic.ContainsKey("fade_type"))
				mFType = (FadeType)System.Enum.Parse(typeof(FadeType), dic["fade_type"]);
			if(dic.ContainsKey("ease_type"))
				miTweenEaseType = (iTween.EaseType)System.Enum.Parse(typeof(iTween.EaseType), dic["ease_type"]);
			if(dic.ContainsKey("offset_x"))
				mOffsetX= csAssistFunc.ToFloat(dic["offset_x"]);
			if(dic.ContainsKey("offset_y"))
				mOffsetY = csAssistFunc.ToFloat(dic["offset_y"]);
			if(dic.ContainsKey("rotate_z"))
				mRotateZ = csAssistFunc.ToFloat(dic["rotate_z"]);
			if(dic.ContainsKey("r"))
				mR = csAssistFunc.ToFloat(dic["r"]);
			if(dic.ContainsKey("g"))
				mG = csAssistFunc.ToFloat(dic["g"]);
			if(dic.ContainsKey("b"))
				mB = csAssistFunc.ToFloat(dic["b"]);
			if(dic.ContainsKey("reverse_h"))
				mIsReverseH = (csAssistFunc.ToInt(dic["reverse_h"]) == 0) ? false : true ;
			if(dic.ContainsKey("reverse_v"))
				mIsReverseV = (csAssistFunc.ToInt(dic["reverse_v"]) == 0) ? false : true ;
			if(dic.ContainsKey("use_alpha"))
				mIsUseAlpha = (csAssistFunc.ToInt(dic["use_alpha"]) == 0) ? false : true ;
			if(dic.ContainsKey("split_h"))
				mSplitH = csAssistFunc.ToInt(dic["split_h"]);
			if(dic.ContainsKey("split_v"))
				mSplitV = csAssistFunc.ToInt(dic["split_v"]);
			if(dic.ContainsKey("dispersion"))
				mDispersion = (csAssistFunc.ToInt(dic["dispersion"]) == 0) ? false : true ;
			if(dic.ContainsKey("waves"))
				mWaves = csAssistFunc.ToInt(dic["waves"]);
			if(dic.ContainsKey("fill_direction"))
				mFillDirection = (FillDirection)System.Enum.Parse(typeof(FillDirection), dic["fill_direction"]);
			if(dic.ContainsKey("invert_fill"))
				mInvertFill = (csAssistFunc.ToInt(dic["invert_fill"]) == 0) ? false : true ;
			
			// evUpdate uses Waves as an integer modulus and divisor, so values below one are
			// raised to one.
			if(mWaves < 1)
				mWaves = 1;
		}

		/// <summary>
		/// Gives the base size of the cover before rotation. The _spd types are twice the design
		/// width, the stars types two and a half times, and the rest the design width plus 14.
		/// Every type gets the design height plus 14.
		/// </summary>
		public Vector2 GetSpriteSize()
		{
			if(mFType == FadeType.fadein_spd || mFType == FadeType.fadeout_spd || mFType == FadeType.flashin_spd|| mFType == FadeType.flashout_spd)
			{
				return new Vector2(C.kSC_WIDTH*2, C.kSC_HEIGHT+14);
			}
			else if(mFType == FadeType.fadein_stars || mFType == FadeType.fadeout_stars)
			{
				return new Vector2(C.kSC_WIDTH*2.5f, C.kSC_HEIGHT+14);
			}
			return new Vector2(C.kSC_WIDTH+14, C.kSC_HEIGHT+14);
		}

		/// <summary>
		/// Grows the base size so that a cover rotated by r degrees still fills the screen. Angles
		/// above 180 are mirrored (270 becomes -90) and the sign dropped, so only 0 to 180 is
		/// computed. At 0 the result is the base size, at 90 width and height are swapped, and at
		/// 45 both sides equal the average of width and height plus 360. Angles past 90 reuse the
		/// formula with 180 - r.
		/// </summary>
		public Vector2 GetRotateSpriteSize(float r)
		{
			Vector2 n = GetSpriteSize();
			Vector2 rsize = new Vector2();

			if (180f < r) r = -180f + (r - 180f);
			r = Mathf.Abs(r);
			float py = 360f;

			if(r<=90)
			{
				rsize.x = n.x - (n.x - n.y) + (n.x - n.y) * ((90 - r) / 90) + py * Mathf.Sin(r * 2 / 180 * Mathf.PI);
				rsize.y = n.y + (n.x - n.y) * (r / 90) + py * Mathf.Sin(r * 2 / 180 * Mathf.PI);
			}
			else
			{
				rsize.x = n.x - (n.x - n.y) + (n.x - n.y) * ((90 - (180 - r)) / 90) + py * Mathf.Sin((90 - (180 - r)) * 2 / 180 * Mathf.PI);
				rsize.y = n.y + (n.x - n.y) * ((180 - r) / 90) + py * Mathf.Sin((180 - r) * 2 / 180 * Mathf.PI);
			}

			return rsize;
		}

		UIAtlas GetAtlas() 
		{
			if(mFType == FadeType.flashin || mFType == FadeType.flashout || mFType == FadeType.flashin_spd || mFType == FadeType.flashout_spd)
				return sAtlasFlash;
			return sAtlasNormal;
		}

		string GetSpriteName() 
		{
			if(mFType == FadeType.fadein_spd || mFType == FadeType.fadeout_spd || mFType == FadeType.flashin_spd || mFType == FadeType.flashout_spd)
				return sNameFadeSpd;
			else if(mFType == FadeType.fadein_stars || mFType == FadeType.fadeout_stars)
				return "fade_stars";
			return sNameNormal;
		}

		/// <summary>
		/// Sliced for the _spd and stars types because evUpdate animates their width; every other
		/// type is Filled and animated through fillAmount.
		/// </summary>
		UISprite.Type GetSpriteType() 
		{
			if(mFType == FadeType.fadein_spd || mFType == FadeType.fadeout_spd || mFType == FadeType.flashin_spd || mFType == FadeType.flashout_spd)
				return UISprite.Type.Sliced;
			else if(mFType == FadeType.fadein_stars || mFType == FadeType.fadeout_stars)
				return UISprite.Type.Sliced;
			return UISprite.Type.Filled;
		}

		/// <summary>
		/// Builds the cover as an inactive root named after Key under parent and returns that root,
		/// or null when Key is empty. The root holds a grid of sprites on the main layer, drawn one
		/// above the current foreground depth. The grid spans the rotated size plus twice each
		/// offset, so moving the root by the offset still leaves the screen covered.
		/// </summary>
		public GameObject MakeSprites(GameObject parent)
		{
			if(string.IsNullOrEmpty(mKey))
				return null;

			int dep = csAssistFunc.getForegroundDepth()+1;

			GameObject main = C.MAINROOT();
			// Layer 5 is used only when no main root is found.
			int lyr = 5;
			if(main != null)
			{
				lyr = main.layer;
			}

			GameObject go = new GameObject();
			go.layer = lyr;
			go.name= mKey;
			go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(0,0,0);

			Vector2 size = mSize = GetRotateSpriteSize(mRotateZ);
			int w = (int)size.x + (int)Mathf.Abs(mOffsetX*2);
			int h = (int)size.y + (int)Mathf.Abs(mOffsetY*2);
			int x = -(w/2);
			int y =   (h/2);

			// Cell size uses integer division: a 1001-wide area with SplitH 2 gives 1001/3 = 333,
			// which RoundToInt leaves unchanged.
			Vector2 cellsize = mCellSize = new Vector2((int)Mathf.RoundToInt(w/(mSplitH+1)), (int)Mathf.RoundToInt(h/(mSplitV+1)));
			int cw = (int)cellsize.x;
			int ch = (int)cellsize.y;

			// Odd values are bumped by one to even, so -501 becomes -500 and a 333 cell becomes
			// 334. The grid then starts on even coordinates and moves in even steps.
			x += Mathf.Abs(x%2);
			y += Mathf.Abs(y%2);
			cw += Mathf.Abs(cw%2);
			ch += Mathf.Abs(ch%2);

			mSprites = new List<List<UISprite>>();
			for (int i = 0; i < mSplitV+1; i++) 
			{
				mSprites.Add(new List<UISprite>());

				for (int j = 0; j < mSplitH+1; j++) 
				{
					GameObject sgo = new GameObject();
					sgo.layer = lyr;
					// Numbered row by row, so with SplitH 2 the cell at row 1, column 0 is
					// Sprite3.
					sgo.name= "Sprite" + (i*(mSplitH+1) + j);
					sgo.transform.parent = go.transform;
					UISprite usp = sgo.AddComponent<UISprite>();
					usp.pivot = UIWidget.Pivot.TopLeft;
					usp.depth = dep;
					usp.type = GetSpriteType();
					usp.color = new Color(mR, mG, mB);
					if(mFillDirection != FillDirection.None)
					{
						usp.fillDirection = (UISprite.FillDirection)mFillDirection;
					}
					usp.invert = mInvertFill;
					usp.atlas = GetAtlas();
					usp.spriteName = GetSpriteName();
					usp.transform.localPosition = new Vector3(x+(j*cw), y-(i*ch), 0);
					// Each sprite is 3 units larger than its step, so neighbouring cells overlap.
					usp.width = cw+3;
					usp.height = ch+3;
					mSprites[i].Add(usp);
				}
			}

			// Offset, rotation and mirroring are applied to the root after the grid is laid out
			// around its origin, and a reverse flag scales that axis by -1. The root stays
			// inactive until StartFadeIn or StartFadeOut.
			go.transform.localPosition = new Vector3(mOffsetX, mOffsetY, 0f);
			csAssistFunc.RotationformSetZ(go.transform, mRotateZ);
			csAssistFunc.ScaleformSetXAndY(go.transform, (mIsReverseH ? -1 : 1), (mIsReverseV ? -1 : 1));
			csAssistFunc.ScaleformSetZ(go.transform, 1);
			go.SetActive(false);

			return go;
		}
	}

	public delegate void CaptureEnd();
	public delegate void FadeEnd(csFadeInfo info);

	public UIAtlas _atlasNormal;
	/// <summary>
	/// These static copies of the inspector fields are filled in Awake, so csFadeInfo instances can
	/// reach the atlases and sprite names without a controller reference. The last controller to
	/// wake sets them.
	/// </summary>
	public static UIAtlas sAtlasNormal = null;
	public UIAtlas _atlasFlash;
	public static UIAtlas sAtlasFlash = null;
	public string _nameNormal;
	public static string sNameNormal = null;
	public string _nameFadeSpd;
	public static string sNameFadeSpd = null;

	/// <summary>
	/// _isPreCapture is true from preCapture until a start call consumes its screenshot;
	/// _preCapture holds the delivered texture until evEnd clears it.
	/// </summary>
	bool _isPreCapture = false;
	Texture2D _preCapture = null;

	[SerializeField] UIPanel _panelCaptures;
	[SerializeField] UITexture _textureCaptures;
	[SerializeField] UITexture _textureCapturesFront;
	[SerializeField] csScreenCapture _screenCapture;

	Dictionary<string, csFadeInfo> mFadeInfoDictionary;
	csFadeInfo mCurrentFadeInfo = null;

	/// <summary>
	/// all backs evCaptureEnd, raised when a pre-capture screenshot arrives; alm backs evFadeEnd,
	/// raised from evEnd with the finished info.
	/// </summary>
	CaptureEnd all;
	public event CaptureEnd evCaptureEnd 
	{
		add{all += value;}
		remove{all -= value;}
	}
	FadeEnd alm;
	public event FadeEnd evFadeEnd 
	{
		add{alm += value;}
		remove{alm -= value;}
	}

	public csFadeInfo CurrentFadeInfo 
	{
		get{ return mCurrentFadeInfo; }
	}

	void Awake()
	{
		sAtlasNormal = _atlasNormal;
		sAtlasFlash = _atlasFlash;
		sNameNormal = _nameNormal;
		sNameFadeSpd = _nameFadeSpd;
		
		_panelCaptures.gameObject.SetActive(false);
		// Every capture result, pre-captured or not, comes back through evResultCapture.
		_screenCapture.evResultCapture += evResultCapture;
	}

	//해당다이얼로그 파래이징이 끝났을때 호출해줌
	public void RemoveAnimations()
	{
		// Destroys each grid through its first sprite's parent, which MakeSprites made the root.
		// The dictionary is then set to null, so LoadAnimations must run again before
		// FadeInfoForKey, preCapture or a start call, because those index it without a null check.
		if(null != mFadeInfoDictionary)
		{
			foreach(string key in mFadeInfoDictionary.Keys)
			{
				csFadeInfo info = mFadeInfoDictionary[key];
				if(null != info.Sprites)
				{
					Destroy(info.Sprites[0][0].transform.parent.gameObject);
				}
			}
			mFadeInfoDictionary.Clear();
			mFadeInfoDictionary = null;
		}
	}

	/// <summary>
	/// Replaces the dictionary without destroying grids from an earlier load, so call
	/// RemoveAnimations first to free them. A null set leaves an empty dictionary. Keys with no
	/// info are skipped, and capture types get no grid.
	/// </summary>
	public void LoadAnimations(HashSet<string> animations)
	{
		mFadeInfoDictionary = null;
		mFadeInfoDictionary = new Dictionary<string, csFadeInfo>();

		if(null == animations)
			return;

		csGameManager gm = SingletonMonoBehaviour<csGameManager>.ShareInstance<csGameManager>();
		foreach(string key in animations)
		{
			csFadeInfo info = gm.StrMgr.Fade.GetFadeInfo(key);
			if(null != info)
			{
				if(!info.isCapture)
				{
					info.MakeSprites(gameObject);
				}

				mFadeInfoDictionary.Add(key, info);
			}
		}
	}

	public csFadeInfo FadeInfoForKey(string key)
	{
		if(string.IsNullOrEmpty(key) == false)
		{
			if(mFadeInfoDictionary.ContainsKey(key))
			{
				return mFadeInfoDictionary[key];
			}
		}

		return null;
	}

	/// <summary>
	/// Takes the screenshot for a capture fade-in ahead of time. It returns false when the key is
	/// empty or unknown, a fade is running, a pre-capture is already pending, or the type is not a
	/// fade-in capture. The texture arrives in evResultCapture, which stores it and raises
	/// evCaptureEnd instead of playing.
	/// </summary>
	public bool preCapture(string key)
	{
		if(string.IsNullOrEmpty(key) == false)
		{
			if(null == mCurrentFadeInfo)
			{
				if(mFadeInfoDictionary.ContainsKey(key))
				{
					if(!_isPreCapture)
					{
						csFadeInfo info = mFadeInfoDictionary[key];
						if(info.isFadeInCapture)
						{
							_isPreCapture = true; 
							_screenCapture.Take();
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Claims mCurrentFadeInfo and returns true when the key names a fade-in and no fade is
	/// running; otherwise it returns false and changes nothing.
	/// </summary>
	public bool StartFadeIn(string key)
	{
		if(string.IsNullOrEmpty(key) == false)
		{
			if(null == mCurrentFadeInfo)
			{
				if(mFadeInfoDictionary.ContainsKey(key))
				{
					csFadeInfo info = mFadeInfoDictionary[key];

					if(info.isFadeIn)
					{
						mCurrentFadeInfo = info;

						if(!info.isCapture)
						{
							info.Sprites[0][0].transform.parent.gameObject.SetActive(true);

							// Fade-in tweens from 1 to 0, shrinking a full cover away, with
							// evUpdate on each step and evEnd at the finish. Calling evUpdate(1)
							// right away shows the full cover before the tween's first step.
							iTweenManager.PlayWithHashTable(1, 0, info.Duration, info.Delay, "evUpdate", info.iTweenEaseType.ToString(), iTween.LoopType.none, gameObject, "evEnd", gameObject);
							evUpdate(1);
						}
						else if(!_isPreCapture)
						{
							// Without a pre-capture, the texture is cleared and a new screenshot
							// taken; the fade proceeds once evResultCapture receives it.
							_textureCaptures.material.mainTexture = null;
							_screenCapture.Take();
						}
						else
						{
							// The flag must be cleared before replaying the stored texture, or
							// evResultCapture would store it again instead of playing.
							_isPreCapture = false; 
							evResultCapture(_preCapture);
						}

						return true;
					}
				}
			}
		}

		return false;
	}

	public bool StartFadeOut(string key)
	{
		if(string.IsNullOrEmpty(key) == false)
		{
			if(null == mCurrentFadeInfo)
			{
				if(mFadeInfoDictionary.ContainsKey(key))
				{
					csFadeInfo info = mFadeInfoDictionary[key];

					if(info.isFadeOut)
					{
						mCurrentFadeInfo = info;

						if(!info.isCapture)
						{
							info.Sprites[0][0].transform.parent.gameObject.SetActive(true);

							// Fade-out runs the opposite way, from 0 to 1, starting from an empty
							// cover.
							iTweenManager.PlayWithHashTable(0, 1, info.Duration, info.Delay, "evUpdate", info.iTweenEaseType.ToString(), iTween.LoopType.none, gameObject, "evEnd", gameObject);
							evUpdate(0);
						}
						else if(!_isPreCapture)
						{
							_textureCaptures.material.mainTexture = null;
							_screenCapture.Take();
						}
						else
						{
							_isPreCapture = false; 
							evResultCapture(_preCapture);
						}

						return true;
					}
				}
			}
		}

		return false;
	}

	//서버통신이 끝나고 게임 시작 전에 호출함
	public void HideAllFadeOutObjects()
	{
		StartCoroutine(DoHideAllFadeOutObjects());
	}

	/// <summary>
	/// After a 0.1 second wait, deactivates any fade-out cover still shown, since evEnd leaves
	/// fade-out grids active. The capture panel is hidden only when no pre-capture is pending or
	/// held.
	/// </summary>
	IEnumerator DoHideAllFadeOutObjects()
	{
		yield return new WaitForSeconds(0.1f);

		foreach(string key in mFadeInfoDictionary.Keys)
		{
			csFadeInfo info = mFadeInfoDictionary[key];
			if(info.isFadeOut && null != info.Sprites)
			{
				GameObject go = info.Sprites[0][0].transform.parent.gameObject;
				if(go.activeSelf)
				{
					go.SetActive(false);
				}
			}
		}

		if(!_isPreCapture && null == _preCapture)
			_panelCaptures.gameObject.SetActive(false);
	}

	/// <summary>
	/// Applies tween value v to every cell of the current grid. With Waves above one, cells fall
	/// into diagonal bands by (i+j) % Waves, and each band plays in its own slice of v, scaled back
	/// up. With Waves 2 and v 0.5, band 0 gets 0.5/0.5 = 1 while band 1 gets 0.
	/// </summary>
	void evUpdate(float v)
	{
		for (int i = 0; i < mCurrentFadeInfo.SplitV+1; i++) 
		{
			for (int j = 0; j < mCurrentFadeInfo.SplitH+1; j++) 
			{
				UISprite usp = mCurrentFadeInfo.Sprites[i][j];
				int wv = (i+j)%mCurrentFadeInfo.Waves;
				float val = Mathf.Clamp01(v-wv*(1f/mCurrentFadeInfo.Waves)) / (1f/mCurrentFadeInfo.Waves);

				if(mCurrentFadeInfo.Dispersion)
				{
					// Dispersion alternates the direction in a checkerboard: cells where i+j is
					// odd get the opposite of InvertFill.
					bool inv = ((i+j)%2 != 0) ? !mCurrentFadeInfo.InvertFill : mCurrentFadeInfo.InvertFill;
					if(mCurrentFadeInfo.FType == csFadeInfo.FadeType.fadein_spd || mCurrentFadeInfo.FType == csFadeInfo.FadeType.fadeout_spd
						 || mCurrentFadeInfo.FType == csFadeInfo.FadeType.fadein_stars || mCurrentFadeInfo.FType == csFadeInfo.FadeType.fadeout_stars)	//가로스프라이트의 경우 문제 해결
					{
						// Sliced sprites have no fill, so the direction is flipped by anchoring
						// the growing width to the right edge instead.
						if(inv)
							usp.pivot = UIWidget.Pivot.TopRight;
						else 
							usp.pivot = UIWidget.Pivot.TopLeft;
					}
					else if(usp.invert != inv)
					{
						usp.invert = inv;
					}
				}

				if(mCurrentFadeInfo.FType == csFadeInfo.FadeType.fadein_spd || mCurrentFadeInfo.FType == csFadeInfo.FadeType.fadeout_spd)
				{
					// The _spd and stars covers widen from a fixed base by CellSize.x times val.
					usp.width = (int)(328f + mCurrentFadeInfo.CellSize.x * val);
				}
				else if(mCurrentFadeInfo.FType == csFadeInfo.FadeType.fadein_stars || mCurrentFadeInfo.FType == csFadeInfo.FadeType.fadeout_stars)
				{
					usp.width = (int)(300f + mCurrentFadeInfo.CellSize.x * val);
				}
				else if(mCurrentFadeInfo.Direction != csFadeInfo.FillDirection.None)
				{
					usp.fillAmount = val;
				}
				else
				{
					// With FillDirection.None the filled sprite is always shown whole; only alpha
					// changes, and only when IsUseAlpha is set.
					usp.fillAmount = 1f;
				}
			
				if(mCurrentFadeInfo.IsUseAlpha) 
				{
					usp.alpha = val;
				}
			}
		}
	}

	/// <summary>
	/// Either plays or stores a delivered screenshot, depending on _isPreCapture. When playing, it
	/// shows the capture panel and compares screen and design aspect to pin the texture's width or
	/// height to the design size. It then picks the shader from ShaderKey, tints the front texture,
	/// and tweens 0 to 1 through evUpdateCapture for both directions.
	/// </summary>
	void evResultCapture(Texture2D tex)
	{
		if(!_isPreCapture)
		{
			_panelCaptures.gameObject.SetActive(true);
			_textureCaptures.material.mainTexture = tex;
			bool isWidth = ((float)Screen.height/(float)Screen.width) >= (float)(C.kSC_HEIGHT/C.kSC_WIDTH);	//블루기프트와 XPERIA-miniPro 분기
			if(isWidth)
			{
				_textureCaptures.width = (int)C.kSC_WIDTH;
				_textureCaptures.height = (int)(C.kSC_HEIGHT*(C.kSC_WIDTH/(float)Screen.width));
			}
			else
			{
				_textureCaptures.width = (int)(C.kSC_WIDTH*(C.kSC_HEIGHT/(float)Screen.height));
				_textureCaptures.height = (int)C.kSC_HEIGHT;
			}
			Shader sh = C.GM().StrMgr.Shaders.getShader(mCurrentFadeInfo.ShaderKey);
			_textureCaptures.material.shader = sh;
			_textureCapturesFront.color = new Color(mCurrentFadeInfo.R, mCurrentFadeInfo.G, mCurrentFadeInfo.B);

			csFadeInfo fi = mCurrentFadeInfo;
			iTweenManager.PlayWithHashTable(0, 1, fi.Duration, fi.Delay, "evUpdateCapture", fi.iTweenEaseType.ToString(), iTween.LoopType.none, gameObject, "evEnd", gameObject);
			evUpdateCapture(0);
		}
		else
		{
			_preCapture = tex;
			if(null != all)
			{
				all();
			}
		}
	}

	/// <summary>
	/// Fade-in keeps the front tint hidden and fades the capture out: alpha 1.3*(1-val) stays
	/// clamped at 1 until val is about 0.23 and reaches 0 at 1. Fade-out raises the tint's alpha
	/// with val over a fully opaque capture.
	/// </summary>
	void evUpdateCapture(float val)
	{
		if(mCurrentFadeInfo.isFadeIn)
		{
			_textureCapturesFront.alpha = 0f;
			_textureCaptures.alpha = Mathf.Clamp01(1.3f*(1-val));
		}
		else
		{
			_textureCapturesFront.alpha = val;
			_textureCaptures.alpha = 1f;
		}

		// The property names must match those declared in the shader chosen by ShaderKey.
		// capturein and captureout set none and only change alpha.
		switch(mCurrentFadeInfo.FType)
		{
		case csFadeInfo.FadeType.wavein:
		case csFadeInfo.FadeType.waveout: 
			_textureCaptures.material.SetFloat("_Frequency", 0.3f + (val*0.3f));
			_textureCaptures.material.SetFloat("_Amount", val*2f);
			break;

		case csFadeInfo.FadeType.twirlin:
		case csFadeInfo.FadeType.twirlout: 
			_textureCaptures.material.SetFloat("_Angle", val*8);
			break;

		case csFadeInfo.FadeType.mosaicin:
		case csFadeInfo.FadeType.mosaicout: 
			_textureCaptures.material.SetFloat("_Size", 3f-(val*2.9f));
			break;

		case csFadeInfo.FadeType.brightextractin:
		case csFadeInfo.FadeType.brightextractout: 
			_textureCaptures.material.SetFloat("_Threshold", val*0.99f);
			break;

		case csFadeInfo.FadeType.bluroutsidein:
		case csFadeInfo.FadeType.bluroutsideout: 
			_textureCaptures.material.SetFloat("_CircleBlurSize", val*3);
			break;

		case csFadeInfo.FadeType.invertin:
		case csFadeInfo.FadeType.invertout: 
			_textureCaptures.material.SetFloat("_T", 2.5f*(1-val));
			break;

		case csFadeInfo.FadeType.blurin:
		case csFadeInfo.FadeType.blurout: 
			_textureCaptures.material.SetFloat("_BlurSize", val*0.1f);
			break;

		case csFadeInfo.FadeType.tvnoisein:
		case csFadeInfo.FadeType.tvnoiseout: 
			_textureCaptures.material.SetFloat("_NoiseLevel", val*2f);
			_textureCaptures.material.SetFloat("_Dark", 0f);
			_textureCaptures.material.SetFloat("_Light", 1f+(val*0.1f));
			break;

		case csFadeInfo.FadeType.curlin:
		case csFadeInfo.FadeType.curlout: 
			_textureCaptures.material.SetFloat("_Flip", Mathf.Lerp(1f, -1f, val));	//다르게 연출
			break;

		case csFadeInfo.FadeType.smoothingin:
		case csFadeInfo.FadeType.smoothingout: 
			_textureCaptures.material.SetFloat("_Div", Mathf.Lerp(12f, 0f, val));
			break;
		}

		_panelCaptures.gameObject.SetActive(true);
		// Rebuilding draw calls each step makes the panel redraw with the new material values.
		_panelCaptures.RebuildAllDrawCalls();
	}

	/// <summary>
	/// Runs when a tween finishes. It clears pre-capture state, releases the screenshot, hides a
	/// sprite fade-in grid one frame later, and raises evFadeEnd while mCurrentFadeInfo is still
	/// set. A handler that calls StartFadeIn or StartFadeOut gets false, because the current info
	/// is cleared only after the event returns. The capture panel is left active here.
	/// </summary>
	void evEnd()
	{
		string key = mCurrentFadeInfo.Key;
		_preCapture = null;
		_isPreCapture = false;
		_screenCapture.ReleaseScreenshot();
		if(!mCurrentFadeInfo.isCapture)
		{
			if(mCurrentFadeInfo.isFadeIn) 
			{
				StartCoroutine(HideFade(mCurrentFadeInfo.Sprites[0][0].transform.parent.gameObject));
			}
		}

		if(null != alm)
		{
			alm(mCurrentFadeInfo);
		}
		mCurrentFadeInfo = null;
	}

	/// <summary>
	/// Waits one frame before deactivating the object.
	/// </summary>
	IEnumerator HideFade(GameObject obj)
	{
		yield return null;
		obj.SetActive(false);
	}
}
