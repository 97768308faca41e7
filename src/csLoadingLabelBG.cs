/*
 * Fades this object's texture up to 0.3 alpha while the linked label has text, and back to 0 when
 * the label is empty, at one unit per second.
 */
using UnityEngine;

public class csLoadingLabelBG : MonoBehaviour
{
	[SerializeField] private UILabel _label;
	private const float kMax = 0.3f;

	private const float kAlphaSpeed = 1.0f;

	private UITexture _tex;
	private void Awake()
	{
		_tex = gameObject.GetComponent<UITexture>();
	}

	private void Update()
	{
		if (object.ReferenceEquals(_tex, null) || object.ReferenceEquals(_label, null))
		{
			return;
		}
		
		if(string.IsNullOrEmpty(_label.text) == false)
		{
			// At one unit per second, a full fade takes 0.3 s.
			if(_tex.alpha < kMax)
			{
				_tex.alpha += Time.deltaTime * kAlphaSpeed;
				if(_tex.alpha > kMax)
				{
					_tex.alpha = kMax;
				}
			}
		} else {
			if(_tex.alpha > 0f)
			{
				_tex.alpha -= Time.deltaTime * kAlphaSpeed;
				if(_tex.alpha < 0f)
				{
					_tex.alpha = 0f;
				}
			}
		}
	}
}
