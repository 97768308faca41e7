/*
 * Base Unity component for one story history entry. setData stores the name and message, fits the
 * content label and the owning widget to the printed text height, and hides the jump button when
 * jumping is not allowed. Start then copies the stored strings into the labels, and OnJump reports
 * the stored index to listeners.
 */
using UnityEngine;

public abstract class csStoryHistoryItemBase : MonoBehaviour 
{
	public delegate void JumpHistory(int index);

	public	JumpHistory			evJumpHistory;
	
	[SerializeField]
	protected UILabel			_labelName;

	[SerializeField]
	protected UILabel			_labelContent;

	[SerializeField]
	private GameObject			_btnJump;

	protected string			_strName;
	protected string			_strContent;

	private bool				_canJump;
	/// <summary>
	/// Stays -1 until setData assigns it.
	/// </summary>
	private int					_index = -1;

	protected UILabel labelName
	{
		get
		{
			return _labelName;
		}
	}

	protected UILabel labelContent
	{
		get
		{
			return _labelContent;
		}
	}

	protected virtual void Awake()
	{
	
	}


	protected virtual void Start()
	{
		if( _labelName != null && !string.IsNullOrEmpty(_strName) )
		{
			_labelName.text = _strName;
		}
		
		if( _labelContent != null && !string.IsNullOrEmpty(_strContent) )
		{
			_labelContent.text = _strContent;
		}
	}
	
	public virtual void setData( int index, string charName, string message, bool canJump )
	{
		_index		= index;
		_canJump	= canJump;


		// For these two projects, line breaks are removed before the message is stored and shown.
		if(C.kPROJECT == C.PROJECT.DETECT2)
		{
			message = message.Replace("\n", string.Empty);
		}
		else if(C.kPROJECT == C.PROJECT.SUMATORI)
		{
			message = message.Replace("\n", string.Empty);
		}
		
		_strName	= charName;
		_strContent	= message;

		if( labelContent == null )
			return;

		UIWidget widget = GetComponent<UIWidget>();
		// The widget's extra height beyond the label is kept fixed: widget 100, label 60 gives 40,
		// so a 90-high text makes the widget 130.
		int nParentOffset = widget.height - labelContent.height;

		labelContent.text = message;
		// MakePixelPerfect can change the width, so the old wrap width is saved here and restored
		// below.
		int nWrapWidthOld = labelContent.width;

		// 가로 사이즈 픽셀퍼펙트하게 만들기
		labelContent.MakePixelPerfect();
		
		if( C.kPROJECT != C.PROJECT.THIEF ) // 디텍트 치앙마이빌렛 때문에 이전 읽던대로 유지
			labelContent.width = nWrapWidthOld;
		
		labelContent.UpdateNGUIText();
		
		Vector2 vTextSize = NGUIText.CalculatePrintedSize( message );
		// Clamping to the font size plus one gives an empty or short message at least one line of
		// height.
		if( labelName != null && vTextSize.y < labelName.fontSize )
		{
			vTextSize.y = labelName.fontSize + 1;
		}

		if( labelContent != null && vTextSize.y < labelContent.fontSize )
		{
			vTextSize.y = labelContent.fontSize + 1;
		}

		labelContent.height = Mathf.RoundToInt(vTextSize.y);
		widget.height = labelContent.height + nParentOffset;

		// labelContent y 
		csAssistFunc.LocalTransformSetY(labelContent.transform, widget.height * 0.5f - nParentOffset * 0.5f );
		

		if( labelName != null )
		{
			labelName.height = labelContent.height;
			csAssistFunc.LocalTransformSetY(labelName.transform, widget.height * 0.5f - nParentOffset * 0.5f );
		}

		if( _btnJump != null && !_canJump )
		{
			_btnJump.SetActive(false);
		}
	}
	
	
	public void OnJump()
	{
		// Does nothing unless setData allowed jumping and a listener is attached.
		if( _canJump && evJumpHistory != null )
			evJumpHistory(_index);
	}
}
