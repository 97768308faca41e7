/*
 * Plays the all-clear ending animation and then returns home. Start shows the loading indicator
 * and, when Init has supplied data, loads the animation file from "STEND/". The callback resolves
 * the animation, stops the loading indicator and hands it to startAnimation. If no animation could
 * be resolved, the finish handler runs at once, so home is reached either way.
 */
using UnityEngine;

public class csStoryResultMoneyAllClear : csStoryResultBase {

	#region -- enum & event -----------------------------------

    // none.

    #endregion
	
	
    #region -- member variable define -------------------------
	[SerializeField] protected SsSprite	_spriteAniEnding		= null;

	protected csStoryResultSwapData.Money _data = null;
	#endregion

	#region -- UnityFunction ----------------------------------
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		this.GM.DrawLoading();
		if (_data != null) {
			ResourcesLoadFromLocal loader = base.gameObject.AddComponent<ResourcesLoadFromLocal>();
			loader.LoadFile("STEND/", _data.AllEndAnimationFile, typeof(SsAnimation), delegate(object obj, AssetBundle bundle) {
				SsAnimation arg = obj as SsAnimation;
				// When the file itself gave no animation, the named asset is looked up inside the
				// returned bundle instead.
				if(obj == null && bundle != null && !string.IsNullOrEmpty(_data.AllEndAnimation)) {
					obj = bundle.LoadAsset<SsAnimation>(_data.AllEndAnimation);
					if(obj != null) {
						arg = (SsAnimation)obj;
					}
				}

				if(bundle != null) {
					// Unload(false) frees the bundle while keeping the animation already taken
					// from it alive for playback.
					bundle.Unload(false);
					bundle = null;
				}
				this.GM.StopLoading();
				this.startAnimation(arg);
			});
		}
	}

	public override void Init(csStoryResultSwapData data) {
		_data = data.MoneyData;
	}

	private void OnDestroy() {
		if (_spriteAniEnding != null) {
			_spriteAniEnding.AnimationFinished -= this.evFinishAnimation;
		}
	}

	private void startAnimation(SsAnimation spriteAnimation) {
		if (spriteAnimation != null) {
			UIUnityRenderer rend = _spriteAniEnding.GetComponent<UIUnityRenderer> ();
			rend.customShaderName = "Unlit/Transparent Colored";
			rend.customShader = Shader.Find ("Unlit/Transparent Colored");
		
			_spriteAniEnding.enabled = true;
			_spriteAniEnding.gameObject.SetActive (true);
			_spriteAniEnding.Animation = spriteAnimation;
			// PlayCount 1 plays the ending once, and the AnimationFinished handler added next then
			// moves home; OnDestroy removes that handler.
			_spriteAniEnding.PlayCount = 1;
			_spriteAniEnding.Play ();
			_spriteAniEnding.AnimationFinished += this.evFinishAnimation;

			if(rend != null) {
				rend.resetDrawCall();
			}
		}
		else {
			this.evFinishAnimation(null);
		}
	}

	public void OnNextProc()
	{
		this.GM.MoveSceneHome();
	}

	private void evFinishAnimation(SsSprite sprite) {
		this.OnNextProc();
	}
    #endregion
}
