/*
 * Shows a monolog text row that fades in over about half a second, types its text out, and can
 * expand once into a line-icon layout when tapped. setText sizes the label and the row from the
 * measured text before typing starts. checkTypeEffectDone lets a caller finish typing early.
 * OnTouchItem forwards taps to the single handler given to setEvent.
 */
using UnityEngine;

public class csStoryMonologRowItem : MonoBehaviour
{
    public delegate void TouchItem(csStoryMonologRowItem item);
    private TouchItem _evTouch;
    [SerializeField]
    private csUIHorizonLabel _labelText;
    [SerializeField]
    private TypeEffect _typeEffect;
    [SerializeField]
    private GameObject _objContentForLineIcon;
    private UIWidget _widget;

    [SerializeField]
    private UISprite _spriteLineIcon;
    [SerializeField]
    private GameObject _objectTapContents;

    public UIWidget Widget
    {
        get { return _widget; }
    }
    private bool _isLineIcon = false;
    public bool isLineIcon
    {
        get { return _isLineIcon; }
    }

    private bool _isTouchedLineIcon = false;

    private void Awake()
    {
        _widget = this.gameObject.GetComponent<UIWidget>();
        // Typing starts slow; checkTypeEffectDone raises the speed to 60 when skipping.
        _typeEffect.charsPerSecond = 10;
        // Keeps the row invisible until the Start coroutine fades it in.
        _widget.alpha = 0f;
    }
    private System.Collections.IEnumerator Start()
    {
        float alpha = 0f;
        while (alpha < 1f)
        {
            // Adding twice deltaTime each frame reaches 1 after roughly 0.5 seconds. The final
            // assignment pins alpha at exactly 1 in case of overshoot.
            alpha += Time.deltaTime * 2f;
            _widget.alpha = alpha;
            yield return null;
        }
        _widget.alpha = 1f;
    }
    public void setEvent(TouchItem ev)
    {
        _evTouch = ev;
    }
    public void setLineIconFlag()
    {
        _isLineIcon = true;
    }
    public void setText(string str, int fontSize)
    {
        _labelText.fontSize = fontSize;
        // Runs before measuring, so the printed size reflects the font size just set.
        _labelText.UpdateNGUIText();

        Vector2 textSize = csNGUIHorizonText.CalculatePrintedSize(str);

        _labelText.height = Mathf.RoundToInt(textSize.y);
        // The row height is the text height plus 40 units of padding; for example, text 60 high
        // gives a row 100 high.
        _widget.height = _labelText.height + 40;
        csAssistFunc.LocalTransformSetY(_labelText.transform, (_widget.transform.localPosition.y + (_labelText.height * 0.5f)));
        // The NGUI colour tag prefix makes the typed text black.
        str = "[" + "000000" + "]" + str;
        _typeEffect.SetText(str);
    }
    public bool isTypeEffectDone()
    {
        return _typeEffect.boolDon;
    }
    public bool checkTypeEffectDone()
    {
        bool bl = _typeEffect.boolDon;
        // Returns the state from before skipping. A caller therefore gets false on the tap that
        // completes the text, and true only once typing had already finished.
        if (!_typeEffect.boolDon)
        {
            _typeEffect.charsPerSecond = 60;
            _typeEffect.Stop();
        }
        return bl;
    }
    public void OnTouchItem()
    {
        // The line-icon expansion happens only once. After that, every tap is ignored, including
        // the callback.
        if (_isTouchedLineIcon){return;}
        if (isLineIcon)
        {
            if (_spriteLineIcon != null)
            {
                _spriteLineIcon.spriteName = "img_as_chaticon";
                _spriteLineIcon.MakePixelPerfect();
            }
            _isTouchedLineIcon = true;
            // Grows the row to 150, moves the icon content down by 75 and moves the row up by 75,
            // which is half of the new height.
            _widget.height = 150;
            csAssistFunc.LocalTransformSetY(_objContentForLineIcon.transform, -75f);
            csAssistFunc.LocalTransformSetY(transform, transform.localPosition.y + 75);
            _objectTapContents.SetActive(false);
        }
        if (_evTouch != null)
        {
            _evTouch(this);
        }
    }
}
