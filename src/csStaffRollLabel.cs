/*
 * Shows one staff-roll credit as a title above a main text line, each outlined by eight offset
 * shadow copies. The nested csStaffRollLabelInfo parses its parameter string into title, text,
 * colour, font size and alignment. SetLabel stores those in StaffRollData and lays out the visible
 * labels and their shadows at alpha 0. UpdateFrame then fades everything with BaseAlpha, with the
 * shadows at a fraction of it. Awake must run first, since it creates the info object and places
 * the text shadows, which SetLabel never moves.
 */
using System;
using UnityEngine;

public class csStaffRollLabel : csStaffRollObject 
{
    public static string kKEY_PREFABS_NAME = "StaffRollLabel";

    [SerializeField]
    private UILabel _titleLabel;
    /// <summary>
    /// Both shadow arrays are indexed 0 to 7 by Awake and SetLabel, so each needs at least eight
    /// labels. Indexes 0 to 3 are the near diagonal shadows and 4 to 7 the farther ones.
    /// </summary>
    [SerializeField]
    private UILabel[] _titleShadowLabels;
    [SerializeField]
    private UILabel _label;
    [SerializeField]
    private UILabel[] _labelShadows;

    /// <summary>
    /// _shadowDisX and _shadowDisY are the shadow offsets in local units. _shadowOutsideAmount
    /// multiplies them for the outer shadows, and _shadowAmount scales the inner shadows' alpha,
    /// with the outer ones at half that.
    /// </summary>
    [SerializeField]
    private float _shadowDisX = 1f;
    [SerializeField]
    private float _shadowDisY = 1f;
    [SerializeField]
    private float _shadowAmount = 0.4f;
    [SerializeField]
    private float _shadowOutsideAmount = 2f;

    public UILabel TitleLabel
    {
        get { return _titleLabel; }
    }
    public UILabel[] TitleShadowLabels
    {
        get { return _titleShadowLabels; }
    }
    public UILabel Label
    {
        get { return _label; }
    }
    public UILabel[] LabelShadows
    {
        get { return _labelShadows; }
    }

    /// <summary>
    /// Places the text shadows once, around the label's current position. Shadows 0 to 3 sit at the
    /// four diagonals, (±dx, ±dy). With the defaults of 1, 1 and 2, shadow 4 sits at (+2, +1),
    /// shadow 5 at (-2, -1), shadow 6 at (0, +2) and shadow 7 at (0, -2), relative to the label.
    /// All of them get z = 0.
    /// </summary>
    void Awake()
    {
        StaffRollData = new csStaffRollLabelInfo();
        Vector3 labelPos = _label.transform.localPosition;
        _labelShadows[0].gameObject.transform.localPosition = new Vector3(labelPos.x + _shadowDisX, labelPos.y + _shadowDisY, 0);
        _labelShadows[1].gameObject.transform.localPosition = new Vector3(labelPos.x + _shadowDisX, labelPos.y - _shadowDisY, 0);
        _labelShadows[2].gameObject.transform.localPosition = new Vector3(labelPos.x - _shadowDisX, labelPos.y + _shadowDisY, 0);
        _labelShadows[3].gameObject.transform.localPosition = new Vector3(labelPos.x - _shadowDisX, labelPos.y - _shadowDisY, 0);
        _labelShadows[4].gameObject.transform.localPosition = new Vector3(labelPos.x + (_shadowDisX * _shadowOutsideAmount), labelPos.y + _shadowDisY, 0);
        _labelShadows[5].gameObject.transform.localPosition = new Vector3(labelPos.x - (_shadowDisX * _shadowOutsideAmount), labelPos.y - _shadowDisY, 0);
        _labelShadows[6].gameObject.transform.localPosition = new Vector3(labelPos.x, labelPos.y + (_shadowDisY * _shadowOutsideAmount), 0);
        _labelShadows[7].gameObject.transform.localPosition = new Vector3(labelPos.x, labelPos.y - (_shadowDisY * _shadowOutsideAmount), 0);
    }

    /// <summary>
    /// Runs the base copy, then copies the label fields into StaffRollData and rebuilds the labels.
    /// The source must be a csStaffRollLabelInfo or null, because it is cast directly.
    /// </summary>
    public override void Copy(csStaffRollBase info)
    {
        base.Copy(info);
        SetLabel((csStaffRollLabelInfo)info);
    }

    /// <summary>
    /// Rebuilds only when info is null or its Name differs from the current data's Name, so the
    /// same element passed repeatedly keeps its layout.
    /// </summary>
    public override void Init(csStaffRollBase info)
    {
        csStaffRollLabelInfo tmpInfo = StaffRollData as csStaffRollLabelInfo;
        if (info == null || (tmpInfo != null && !info.Name.Equals(tmpInfo.Name)))
        {
            base.Init(info);
            SetLabel((csStaffRollLabelInfo)info);
        }
    }


    public void SetLabel(string title, string text, Color labelColor, float fontSize, NGUIText.Alignment alignment)
    {
        // The shadow colour is the RGB inverse of the text colour, so white text gets black
        // shadows. Its zero alpha is overwritten later by UpdateFrame.
        Color shadowColor = new Color(1f - labelColor.r, 1f - labelColor.g, 1f - labelColor.b, 0);
        csStaffRollLabelInfo tmpInfo = StaffRollData as csStaffRollLabelInfo;
        tmpInfo.SetLabel(title, text, labelColor, fontSize, alignment);
        _titleLabel.text = title;
        _titleLabel.color = labelColor;
        // Every label starts fully transparent here. Only UpdateFrame makes them visible,
        // following BaseAlpha.
        _titleLabel.alpha = 0;
        _titleLabel.depth = tmpInfo.Depth;
        _label.text = text;
        _label.color = labelColor;
        _label.alpha = 0;
        _label.depth = tmpInfo.Depth;

        // The title uses 60% of the font size, truncated, so 20 gives 12.
        _titleLabel.fontSize = (int)(fontSize * 0.6);
        _label.fontSize = (int)fontSize;

        // The labels are resized to fit their text before their heights are read for the title
        // position below.
        _titleLabel.MakePixelPerfect();
        _label.MakePixelPerfect();

        Vector3 titlePos = new Vector3();
        // Stacks the title directly on the label, so that their edges touch. For example, a label
        // at y 0 with height 30 and a title of height 18 puts the title at y 24. The new vector
        // also sets the title's x and z to 0.
        titlePos.y = Mathf.Round(_label.gameObject.transform.localPosition.y + (_label.height * 0.5f) + (_titleLabel.height * 0.5f));
        _titleLabel.gameObject.transform.localPosition = titlePos;

        foreach (UILabel tmpShadow in _titleShadowLabels)
        {
            tmpShadow.text = title;
            tmpShadow.color = shadowColor;
            tmpShadow.alpha = 0;
            // The shadows take one depth below the text, so they draw behind it.
            tmpShadow.depth = tmpInfo.Depth - 1;
            tmpShadow.fontSize = _titleLabel.fontSize;
            tmpShadow.MakePixelPerfect();
        }

        // The title shadows are re-placed on every call because the title moves with the label's
        // height. This must come after the title's position is set.
        Vector3 pos = _titleLabel.transform.localPosition;
        _titleShadowLabels[0].gameObject.transform.localPosition = new Vector3(pos.x + _shadowDisX, pos.y + _shadowDisY, 0);
        _titleShadowLabels[1].gameObject.transform.localPosition = new Vector3(pos.x + _shadowDisX, pos.y - _shadowDisY, 0);
        _titleShadowLabels[2].gameObject.transform.localPosition = new Vector3(pos.x - _shadowDisX, pos.y + _shadowDisY, 0);
        _titleShadowLabels[3].gameObject.transform.localPosition = new Vector3(pos.x - _shadowDisX, pos.y - _shadowDisY, 0);
        _titleShadowLabels[4].gameObject.transform.localPosition = new Vector3(pos.x + (_shadowDisX * _shadowOutsideAmount), pos.y + _shadowDisY, 0);
        _titleShadowLabels[5].gameObject.transform.localPosition = new Vector3(pos.x - (_shadowDisX * _shadowOutsideAmount), pos.y - _shadowDisY, 0);
        _titleShadowLabels[6].gameObject.transform.localPosition = new Vector3(pos.x, pos.y + (_shadowDisY * _shadowOutsideAmount), 0);
        _titleShadowLabels[7].gameObject.transform.localPosition = new Vector3(pos.x, pos.y - (_shadowDisY * _shadowOutsideAmount), 0);


        foreach (UILabel tmpShadow in _labelShadows)
        {
            tmpShadow.text = text;
            tmpShadow.color = shadowColor;
            tmpShadow.alpha = 0;
            tmpShadow.depth = tmpInfo.Depth - 1;
            tmpShadow.fontSize = _label.fontSize;
            tmpShadow.MakePixelPerfect();
        }

    }
    /// <summary>
    /// With a null info, the labels reset to empty text, black, font size 0 and automatic
    /// alignment.
    /// </summary>
    public void SetLabel(csStaffRollLabelInfo info)
    {
        if (info == null)
        {
            SetLabel(string.Empty, string.Empty, Color.black, 0, NGUIText.Alignment.Automatic);
        }
        else
        {
            SetLabel(info.Title, info.Text, info.LabelColor, info.FontSize, info.Alignment);
        }
    }
    /// <summary>
    /// Alphas follow BaseAlpha after the base update. The inner four shadows get alpha times
    /// _shadowAmount, and the outer four get half of that. With BaseAlpha at 1 and the default 0.4,
    /// that gives 0.4 and 0.2.
    /// </summary>
    public override void UpdateFrame(float f)
    {
        base.UpdateFrame(f);

        _titleLabel.alpha = BaseAlpha;
        for (int i = 0; i < _titleShadowLabels.Length; i++)
        {
            UILabel tmpLabel = _titleShadowLabels[i];
            if (i < 4)
            {
                tmpLabel.alpha = _titleLabel.alpha * _shadowAmount;
            }
            else
            {
                tmpLabel.alpha = _titleLabel.alpha * _shadowAmount * 0.5f;
            }
        }
        _label.alpha = BaseAlpha;
        for (int i = 0; i < _labelShadows.Length; i++)
        {
            UILabel tmpLabel = _labelShadows[i];
            if (i < 4)
            {
                tmpLabel.alpha = _label.alpha * _shadowAmount;
            }
            else
            {
                tmpLabel.alpha = _label.alpha * _shadowAmount * 0.5f;
            }
        }
    }

    public class csStaffRollLabelInfo : csStaffRollBase
    {
        private string _title;
        private string _text;
        private Color _labelColor = Color.black;
        private float _fontSize;
        private NGUIText.Alignment _alignment;

        public string Title
        {
            get { return _title; }
        }
        public string Text
        {
            get { return _text; }
        }
        public Color LabelColor
        {
            get { return _labelColor; }
        }
        public float FontSize
        {
            get { return _fontSize; }
        }
        public NGUIText.Alignment Alignment
        {
            get { return _alignment; }
        }
        public override void Copy(csStaffRollBase info)
        {
            base.Copy(info);
            csStaffRollLabelInfo tmpInfo = (csStaffRollLabelInfo)info;
            if (tmpInfo != null)
            {
                _labelColor = tmpInfo.LabelColor;
                _fontSize = tmpInfo.FontSize;
                _alignment = tmpInfo.Alignment;
                _title = tmpInfo.Title;
                _text = tmpInfo.Text;
            }
        }
        /// <summary>
        /// Parameters are colon-separated key and value pairs, such as
        /// "title:Music:text:Someone:font_size:24". The defaults are white, size 20 and centre
        /// alignment. A colon inside a title or text would split it into extra tokens.
        /// </summary>
        public override void Init(float startFrame, string nnnname, float delay, float duration, Vector2 startPos, Vector2 vec, Vector2 startScale, Vector2 endScale, float startRotation, float endRotation, int depth, StaffRollTypeKind staffRollType, string parameters)
        {
            base.Init(startFrame, nnnname, delay, duration, startPos, vec, startScale, endScale, startRotation, endRotation, depth, staffRollType, parameters);
            if (!string.IsNullOrEmpty(parameters))
            {
                string title = string.Empty;
                string text = string.Empty;
                float r = 1;
                float g = 1;
                float b = 1;
                float fontSize = 20;
                NGUIText.Alignment alignment = NGUIText.Alignment.Center;

                string[] spritParams = parameters.Split(new char[] { ':' });
                for (int i = 0; i < spritParams.Length; i += 2)
                {
                    string key = spritParams[i];
                    string value = spritParams[i + 1];
                    switch (key)
                    {
                        case "title":
                            title = value;
                            break;
                        case "text":
                            text = value;
                            break;
                        case "r":
                            r = csAssistFunc.ToFloat(value);
                            break;
                        case "g":
                            g = csAssistFunc.ToFloat(value);
                            break;
                        case "b":
                            b = csAssistFunc.ToFloat(value);
                            break;
                        case "font_size":
                            fontSize = csAssistFunc.ToFloat(value);
                            break;
                        case "alignment":
                            // The value must name an NGUIText.Alignment member exactly. Enum.Parse
                            // is case-sensitive here and throws ArgumentException for an unknown
                            // name.
                            alignment = (NGUIText.Alignment)Enum.Parse(typeof(NGUIText.Alignment), value);
                            break;
                    }
                }
                SetLabel(title, text, new Color(r,g,b,1f),fontSize,alignment);
            }
        }
        public void SetLabel(string title, string text, Color labelColor, float fontSize, NGUIText.Alignment alignment)
        {
            _labelColor = labelColor;
            _fontSize = fontSize;
            _alignment = alignment;
            _title = title;
            _text = text;
        }
    }
}
