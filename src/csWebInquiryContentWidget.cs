/*
 * Grows the input widget with its label once the label becomes taller than _maxHeight, shifting
 * the label up by half the excess. Both return to the maximum height and the original label
 * position once the text fits again. _originLabelY, captured in Awake, is the base for every
 * shift.
 */
using UnityEngine;

/// <summary>
/// Web問い合わせの入力欄Widget
/// </summary>
public class csWebInquiryContentWidget : MonoBehaviour {
	// インスペクタ
	[SerializeField] private UIWidget	_widget;
	[SerializeField] private UILabel	_label;
	[SerializeField] private UIScrollView	_scrollView;
	
	float	_originLabelY;									// 元ラベルの高さ
	
	[SerializeField] private int		_maxHeight = 130;	// 最大高さ
	

	//============================================================
	// MonoBehaviour
	//============================================================
		
	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		_originLabelY = _label.transform.localPosition.y;
	}
	
	/// <summary>
	/// Update
	/// </summary>
	private void Update()
	{
		if (_label.height > _maxHeight)
		{
			_widget.height = _label.height;
			// Example: a label height of 170 with a maximum of 130 gives a widget height of 170
			// and raises the label 20 above its Awake position.
			csAssistFunc.LocalTransformSetY(_label.transform, _originLabelY + (_label.height-_maxHeight) * 0.5f);
		}
		else
		{
			// The height check makes the reset happen once per transition back, and only then is
			// the scroll view repositioned.
			if(_widget.height != _maxHeight)
			{
				_widget.height = _maxHeight;
				csAssistFunc.LocalTransformSetY(_label.transform, _originLabelY);
				if (_scrollView != null)
				{
					_scrollView.ResetPosition();
				}
			}
		}
	}
}
