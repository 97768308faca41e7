/*
 * Drives a progress bar from an integer current and max value. Init sets the fraction at once,
 * while setValue tweens to it. The particle effect turns on when the widget alpha reaches 1 and
 * off when it reaches 0.
 */
using UnityEngine;

public class csPlayProgressBar : MonoBehaviour {
		
	[SerializeField] UIProgressBar _slider;
	[SerializeField] UIWidget _widget;
	[SerializeField] ParticleSystem _particle;
	
	
	private int _currentValue;
	private int _maxValue;
	
	public UIWidget Widget { get { return _widget; } }
	
	private void Start()
	{
		iTween.Stop(gameObject);
		_slider.value = getProg();
	}
	
	private void Update()
	{
		// Alpha values between 0 and 1 leave the particle in its previous state.
		if ( _widget.alpha == 0f ) {
			_particle.gameObject.SetActive(false);
		}
		else if ( _widget.alpha == 1f ) {
			_particle.gameObject.SetActive(true);
		}
	}
	
	private float getProg() {
		// A max of zero or less gives 0 instead of dividing. For example, current 3 and max 4 give
		// 0.75.
		if (_maxValue <= 0) 
			return 0f;
		return (float)_currentValue / (float)_maxValue;
	}
	
	public void Init(int current, int max) // 처음이나 강제로 초기화시
	{
		_currentValue = current;
		_maxValue = max;
		// Stops any running tween so it cannot overwrite the value set here.
		iTween.Stop(gameObject);
		_slider.value = getProg();
	}
	
	public void setValue(int current, int max) // 현재값, 최대값
	{
		_currentValue = current;
		_maxValue = max;
		iTween.Stop(gameObject);
		// Tweens linearly from the slider's current value to the new fraction over 2 seconds, and
		// updateVal applies each step.
		iTweenManager.PlayWithHashTable("alpha", _slider.value, getProg(), 2f, "updateVal", iTween.EaseType.linear.ToString(), gameObject);
	}
	
	private void updateVal(float val)
	{
		_slider.value = val;
	}
}
