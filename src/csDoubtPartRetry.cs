/*
 * Shows a retry overlay that fades in the panel first and then its content, and after that fills
 * the retry sprite and fades in its text over about a second. ShowRetry and CloseRetry run the
 * same tween forwards and backwards. Its end callback arms the fill effect only when opening and
 * deactivates the object once the panel is fully transparent. OnRetry passes this component to
 * evDoubtPartRetry subscribers.
 */
using UnityEngine;


public class csDoubtPartRetry : MonoBehaviour {
	public delegate void DoubtPartRetry( csDoubtPartRetry doubtPartRetry );
	public event DoubtPartRetry evDoubtPartRetry;
	
	[SerializeField] private UIPanel _panel;
	[SerializeField] private UIWidget _widgetContent;
	[SerializeField] private UISprite _spriteRetry;
	[SerializeField] private UISprite _spriteRetryTxt;
	
	
	private bool _isShow;
	private bool _retryButtonStart;
	private float _retryBGEffetcProgress;
	
	
	public bool IsShow { get { return _isShow; } }
	
	
	private void Update()
	{
		// Adds the frame time each frame, so the fill goes from 0 to 1 in about one second and
		// stops once it reaches 1.
		if ( _retryButtonStart && _retryBGEffetcProgress < 1.0f )
		{
			_retryBGEffetcProgress = Mathf.Clamp01( _retryBGEffetcProgress + Time.deltaTime );
			_spriteRetry.fillAmount = _retryBGEffetcProgress;
			_spriteRetryTxt.alpha = _retryBGEffetcProgress;
		}
	}
	
	private void OnDestroy()
	{
		evDoubtPartRetry = null;
	}
	
	public void 				ShowRetry()
	{
		_isShow = true;
		gameObject.SetActive( true );
		
		// Tweens a value from 0 to 1 over one second, and evShowRetryUpdate maps that value onto
		// the panel and content alpha.
		iTweenManager.PlayWithHashTable (0.0f, 1.0f, 1.0f, 0.0f, "evShowRetryUpdate", iTween.EaseType.easeOutCubic.ToString(), iTween.LoopType.none, gameObject, "evShowRetryEnd", gameObject);
	}
	
	public void 				CloseRetry()
	{
		_isShow = false;
		
		iTweenManager.PlayWithHashTable (1.0f, 0.0f, 1.0f, 0.0f, "evShowRetryUpdate", iTween.EaseType.easeOutCubic.ToString(), iTween.LoopType.none, gameObject, "evShowRetryEnd", gameObject);
	}
	
	public void 				evShowRetryUpdate(float v)
	{
		const float barFadeTime = 0.4f;
		// The panel reaches full alpha at v = 0.4 and the content fades over the rest of the
		// range. For v = 0.7 the panel alpha is 1 and the content alpha is (0.7 - 0.4) / 0.6 =
		// 0.5. When closing, the content therefore fades out before the panel.
		float panelAlpha = Mathf.Clamp01( v / barFadeTime );
		_panel.alpha = panelAlpha;
		
		const float contentFadeTime = 0.6f;
		float contentAlpha = Mathf.Clamp01( (v - barFadeTime) / contentFadeTime );
		_widgetContent.alpha = contentAlpha;
	}
	
	public void 				evShowRetryEnd()
	{
		// The fill effect starts only after ShowRetry; after CloseRetry it stays off. Both
		// directions reset the fill and text alpha to 0.
		_retryButtonStart = _isShow;
		_retryBGEffetcProgress = 0.0f;
		_spriteRetry.fillAmount = 0.0f;
		_spriteRetryTxt.alpha = 0.0f;
		
		if ( _panel.alpha == 0.0f )
			gameObject.SetActive( false );
	}
	
	public void 				OnRetry()
	{
		if ( evDoubtPartRetry != null )
			evDoubtPartRetry.Invoke( this );
	}
}
