/*
 * Shows one image in a staff roll. The nested csStaffRollImageInfo parses its parameter string
 * into a texture, size, colour and fade flag. The component keeps such an info object in
 * StaffRollData, created in Awake, refreshes it through Copy and Init, and pushes the texture onto
 * _imageTexture. On each UpdateFrame, after the base class has run, it writes the info's depth and
 * size to the texture widget. It then sets the widget's alpha from BaseAlpha when fading, or holds
 * it at 1 otherwise.
 */
using System;
using UnityEngine;

public class csStaffRollImage : csStaffRollObject 
{
    public static string kKEY_PREFABS_NAME = "StaffRollImage";

    [SerializeField]
    private UITexture _imageTexture;

    public UITexture ImageTexture
    {
        get { return _imageTexture; }
    }

    void Awake()
    {
        StaffRollData = new csStaffRollImageInfo();
    }

    /// <summary>
    /// Runs the base copy, then copies the image fields into StaffRollData through SetImage. The
    /// source must be a csStaffRollImageInfo or null, because it is cast directly.
    /// </summary>
    public override void Copy(csStaffRollBase info)
    {
        base.Copy(info);
        SetImage((csStaffRollImageInfo)info);
    }

    /// <summary>
    /// Rebuilds only when info is null or its Name differs from the current data's Name, so passing
    /// the same element again skips reloading. If StaffRollData is not image info, a non-null info
    /// is ignored.
    /// </summary>
    public override void Init(csStaffRollBase info)
    {
        csStaffRollImageInfo tmpInfo = StaffRollData as csStaffRollImageInfo;
        if (info == null || (tmpInfo != null && !info.Name.Equals(tmpInfo.Name)))
        {
            base.Init(info);
            SetImage((csStaffRollImageInfo)info);
        }
    }

    /// <summary>
    /// The info object always takes every value. The widget's texture changes only for a non-null
    /// texture that differs from the one already shown, so passing null leaves the previous picture
    /// on screen.
    /// </summary>
    public void SetImage(Texture2D mainTexture, float width, float height, Color imageColor, bool isFade)
    {
        csStaffRollImageInfo tmpInfo = StaffRollData as csStaffRollImageInfo;
        tmpInfo.SetImage(mainTexture, width, height, imageColor, isFade);

        if (mainTexture != null)
        {
            if (_imageTexture.mainTexture != mainTexture)
            {
                _imageTexture.mainTexture = mainTexture;
            }
        }
    }
    /// <summary>
    /// With a null info, the data resets to no texture, a size of 0 by 0, black, and fading on.
    /// </summary>
    public void SetImage(csStaffRollImageInfo info)
    {
        if (info == null)
        {
            SetImage(null, 0, 0, Color.black, true);
        }
        else
        {
            SetImage(info.MainTexture, info.Width, info.Height, info.ImageColor, info.IsFade);
        }
    }
    /// <summary>
    /// Width and height are truncated to int for the widget, so a width of 120.9 becomes 120. The
    /// alpha is written back only when it has drifted from 1, which avoids redundant widget updates
    /// when fading is off.
    /// </summary>
    public override void UpdateFrame(float f)
    {
        base.UpdateFrame(f);
        csStaffRollImageInfo tmpInfo = StaffRollData as csStaffRollImageInfo;
        _imageTexture.depth = tmpInfo.Depth;
        _imageTexture.width = (int)tmpInfo.Width;
        _imageTexture.height = (int)tmpInfo.Height;
        if (tmpInfo.IsFade)
        {
            _imageTexture.alpha = BaseAlpha;
        }
        else if( _imageTexture.alpha != 1f)
        {
            _imageTexture.alpha = 1f;
        }
    }
    /// <summary>
    /// Before Init parses anything, the size is -1 by -1, fading is on and the colour is black.
    /// Init's own colour defaults are white instead.
    /// </summary>
    public class csStaffRollImageInfo : csStaffRollBase
    {
        private Texture2D _mainTexture;
        private float _width = -1;
        private float _height = -1;
        private bool _isFade = true;
        private Color _imageColor = Color.black;

        public Texture2D MainTexture
        {
            get { return _mainTexture; }
        }
        public float Width
        {
            get { return _width; }
        }
        public float Height
        {
            get { return _height; }
        }
        public bool IsFade
        {
            get { return _isFade; }
        }
        public Color ImageColor
        {
            get { return _imageColor; }
        }
        public override void Copy(csStaffRollBase info)
        {
            base.Copy(info);
            csStaffRollImageInfo tmpInfo = (csStaffRollImageInfo)info;
            if (tmpInfo != null)
            {
                _imageColor = tmpInfo.ImageColor;
                _mainTexture = tmpInfo.MainTexture;
                _width = tmpInfo.Width;
                _height = tmpInfo.Height;
                _isFade = tmpInfo.IsFade;
            }
        }

        public override void Init(float startFrame, string nnnname, float delay, float duration, Vector2 startPos, Vector2 vec, Vector2 startScale, Vector2 endScale, float startRotation, float endRotation, int depth, StaffRollTypeKind staffRollType, string parameters)
        {
            base.Init(startFrame, nnnname, delay, duration, startPos, vec, startScale, endScale, startRotation, endRotation, depth, staffRollType, parameters);
            // Parameters are colon-separated key and value pairs. For example,
            // "root:CREDIT:main_texture:logo:width:200" gives the root "CREDIT/", the name "logo"
            // and a width of 200. Unknown keys are skipped, and any is_fade value other than "0"
            // turns fading on.
            if (!string.IsNullOrEmpty(parameters))
            {
                string root = string.Empty;
                string name = string.Empty;
                float width = -1;
                float height = -1;
                float r = 1;
                float g = 1;
                float b = 1;
                bool isFile = true;

                string[] spritParams = parameters.Split(new char[] { ':' });
                for (int i = 0; i < spritParams.Length; i += 2)
                {
                    string key = spritParams[i];
                    string value = spritParams[i + 1];
                    switch (key)
                    {
                        case "root":
                            root = value + "/";
                            break;
                        case "main_texture":
                            name = value;
                            break;
                        case "width":
                            width = csAssistFunc.ToFloat(value);
                            break;
                        case "height":
                            height = csAssistFunc.ToFloat(value);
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
                        case "is_fade":
                            isFile = !value.Equals("0");
                            break;
                    }
                }

                // A texture is loaded only when none is held yet and a name was given. Without a
                // root, the path falls back to "STAFFROLL/" plus the name.
                Texture2D tmpMainTexture = _mainTexture;
                if (_mainTexture == null && !string.IsNullOrEmpty(name))
                {
                    if (string.IsNullOrEmpty(root))
                    {
                        root = "STAFFROLL/";
                    }
                    tmpMainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(root + name);
                }
                // The texture's own size is used only when both width and height were left at -1.
                // Giving only a width of 200 keeps the height at -1.
                if (tmpMainTexture != null && width == -1 && height == -1)
                {
                    width = tmpMainTexture.width;
                    height = tmpMainTexture.height;
                }
                SetImage(tmpMainTexture, width, height, new Color(r,g,b,1f), isFile);
            }
        }
        public void SetImage(Texture2D mainTexture, float width, float height, Color imageColor, bool isFade)
        {
            _imageColor = imageColor;
            _mainTexture = mainTexture;
            _width = width;
            _height = height;
            _isFade = isFade;
        }
    }
}
