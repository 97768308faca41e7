/*
 * Applies depth-of-field style blur, or a named shader value, to the story scene's talk
 * characters, background sprites and effect sprites held by _draw. Start switches every material
 * to the shader found as "Default" and zeroes its _BlurSize. setDOF reads a named preset row, then
 * either applies the value at once or starts an iTween value tween whose per-frame callback pushes
 * the value to every matching material. Blur per object comes from setBlur, which combines the
 * focus depth _dofZ, the object's local z, the blur rate _rate and the object's width. _dofZ,
 * _rate and the shader name fields are shared between setDOF and those callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csBlurObjMgr : MonoBehaviour
{
    private const string kTYPE_BLUR_ON = "bluron";
    private const string kTYPE_BLUR_OFF = "bluroff";
    private const string kTYPE_DEPTH = "depth";
    private const string kTYPE_SHADER = "shader";

    /// <summary>
    /// Only its absolute value is used by setBlur; an object whose |z| equals 800 gets a depth
    /// factor of zero and so no blur.
    /// </summary>
    private const float kMaxRange = -800.0f;

    /// <summary>
    /// Scales the width term in setBlur: a width of 5000 gets 80 + 20 = 100 units divided by that
    /// width.
    /// </summary>
    private const int kBlurPixel = 80;

    [SerializeField]
    private csStoryDraw _draw = null;

    /// <summary>
    /// Focus depth: an object whose local z equals this gets no blur, and blur grows with distance
    /// from it.
    /// </summary>
    private float _dofZ = 0.0f;
    /// <summary>
    /// Current blur rate multiplier; written by updateBlurShow and read when only the focus depth
    /// is being moved.
    /// </summary>
    private float _rate = 0.0f;
    /// <summary>
    /// When true, SpriteFrontEFs are skipped by both update passes.
    /// </summary>
    private bool _isExceptFront = true;

    private csObjGotoBlur[] _objs;
    public bool IsAnimationNow { get { return _isAnimationNow; } }
    /// <summary>
    /// Set while a tween started by setDOF runs; cleared on completion or when setDOF stops the
    /// tween.
    /// </summary>
    private bool _isAnimationNow = false;

    /// <summary>
    /// Both names are set by the shader preset branch before its tween starts, and every
    /// updateShaderValueObjVal callback reads them.
    /// </summary>
    private string sdname;          // シェーダーファイル名
    private string sdvalue;         // シェーダープロパティ名

    void Start()
    {
        // A material already named "Default" is left alone; every other one gets the shader found
        // under that name with _BlurSize set to 0.
        foreach(var t in _draw.TalkChars) {
            setBlurShaderTalkChar(t);
        }
        foreach(var d in _draw.SpriteBGs) {
            setBlurShaderBGImg(d);
        }
        foreach(var d in _draw.SpriteEFCGs) {
            setBlurShaderBGImg(d);
        }
        foreach(var d in _draw.SpriteEFBGs) {
            setBlurShaderBGImg(d);
        }

        // A rate of 0 on the rate path makes setBlur return 0 for every object, so the scene
        // starts unblurred.
        updateBlurObjVal(0.0f, true);
    }

	/// <summary>
	/// DOF対象に前景を含める
	/// </summary>
    public void setDOFFontOn()
    {
        // setDOF sets this back to true when it starts, so this must be called after setDOF to
        // include front effects in that preset's updates.
        _isExceptFront = false;
    }

    /// <summary>
    /// Applies the blur preset named dof; a null or empty name returns before anything is stopped,
    /// and every other name stops the running tween first, so only one preset animates at a time.
    /// </summary>
    public void setDOF(string dof)
    {
		_isExceptFront = true;
		
        if (string.IsNullOrEmpty(dof)) {
            return;
        }
        // "NONE" stops any running tween, clears the animation flag and resets the blur to 0.
        if (dof.Equals("NONE")) {
            iTween.Stop(this.gameObject);
            finishDOFAni();
            hideObjs();
            updateBlurShow(0.0f);
            return;
        }

        iTween.Stop(gameObject);
        finishDOFAni();

        // A null row returns with the tween already stopped and the blur left where it was.
        Dictionary<string, string> value = C.GM().StrMgr.BlurWorks.getDic(dof);
        if (value == null) {
            return;
        }

        // Every key is read with the indexer whatever the type, so the row must hold all nine keys
        // or a KeyNotFoundException is thrown.
        string type       = value["type"];
        float  to         = csAssistFunc.ToFloat(value["to"]);
        float  from       = csAssistFunc.ToFloat(value["from"]);
        float  blur_rate  = csAssistFunc.ToFloat(value["blur_rate"]);
        float  duration   = csAssistFunc.ToFloat(value["duration"]);
        float  delay      = csAssistFunc.ToFloat(value["delay"]);
        string ease_type  = value["ease_type"];
        string loop_type  = value["loop_type"];
        string shader_idx = value["shader_idx"];

        switch(type) {
        case kTYPE_BLUR_ON:         // フォーカスを合わせるキャラ以外にブラーをかける
        case kTYPE_BLUR_OFF:        // フォーカスを合わせるキャラ以外のブラーを解除する
            showObjs();

            // bluron focuses at "to" and bluroff at "from"; in both cases the rate is what moves,
            // not the focus.
            if (type.Equals(kTYPE_BLUR_ON)) {
                _dofZ = to;
            } else {
                _dofZ = from;
            }

            // With no duration and no delay the rate is set at once; otherwise it tweens from the
            // current _rate, so a new preset continues from the last rate reached.
            if (duration == 0.0f && delay == 0.0f) {
                updateBlurShow(blur_rate);
            } else {
                _isAnimationNow = true;
                Hashtable ht = new Hashtable();
                ht.Add("from", _rate);
                ht.Add("to", blur_rate);
                ht.Add("time", duration);
                ht.Add("delay", delay);
                // iTween calls updateBlurShow by name on this GameObject with each interpolated
                // value.
                ht.Add("onupdate", "updateBlurShow");
                ht.Add("easetype", ease_type);
                ht.Add("looptype", loop_type);
                // Completion is only hooked for non-looping tweens; with a loop type,
                // _isAnimationNow stays true until the next setDOF.
                if (loop_type.Equals("none")) {
                    ht.Add("oncomplete", "finishDOFAni");
                    ht.Add("oncompletetarget", gameObject);
                }
                iTween.ValueTo(gameObject, ht);
            }
            break;

        case kTYPE_DEPTH:         // ブラーの開始地点を動かして、奥と手前をぼかす
            if (_rate == 0.0f) {        // MAX率の設定は無いため、強制にMAX率を1に設定する
                _rate = 1.0f;
            }
            showObjs();

            // Here the focus depth moves between from and to while the rate stays at _rate.
            if (duration == 0.0f && delay == 0.0f) {
                updateBlurDOFZ(to);
            } else {
                _isAnimationNow = true;
                Hashtable ht = new Hashtable();
                ht.Add("from", from);
                ht.Add("to", to);
                ht.Add("time", duration);
                ht.Add("delay", delay);
                ht.Add("onupdate", "updateBlurDOFZ");
                ht.Add("easetype", ease_type);
                ht.Add("looptype", loop_type);
                if (loop_type.Equals("none")) {
                    ht.Add("oncomplete", "finishDOFAni");
                    ht.Add("oncompletetarget", gameObject);
                }
                iTween.ValueTo(gameObject, ht);
            }
            // updateBlurDOFZ never stores its value, so the end depth is stored now; a later rate
            // change then uses "to" even while this tween still runs.
            _dofZ = to;
            break;

        case kTYPE_SHADER:          // シェーダーで調整する
            // shader_idx selects a row whose name keys the shader table; that row's file_name is
            // what each material's shader name is compared against.
            Dictionary<string, string> sdvalues = C.GM().StrMgr.ShaderValues.getDic(shader_idx);
            string shader_name = sdvalues["name"];

            Dictionary<string, string> sds = C.GM().StrMgr.Shaders.getDic(shader_name);
            sdname  = sds["file_name"];         // シェーダーファイル名
            sdvalue = sdvalues["property"];     // シェーダープロパティ名

            // Values reach only materials whose shader name equals sdname and that expose sdvalue;
            // the blur values are not touched.
            if (duration == 0.0f && delay == 0.0f) {
                updateShaderValueObjVal(to);
            } else {
                _isAnimationNow = true;
                Hashtable ht = new Hashtable();
                ht.Add("from", from);
                ht.Add("to", to);
                ht.Add("time", duration);
                ht.Add("delay", delay);
                ht.Add("onupdate", "updateShaderValueObjVal");
                ht.Add("easetype", ease_type);
                ht.Add("looptype", loop_type);
                if (loop_type.Equals("none")) {
                    ht.Add("oncomplete", "finishDOFAni");
                    ht.Add("oncompletetarget", gameObject);
                }
                iTween.ValueTo(gameObject, ht);
            }
            break;
        }
    }

    private void finishDOFAni()     // ブラーアニメーション終了処理
    {
        _isAnimationNow = false;
    }

    private void showObjs()
    {
    }

    private void hideObjs()
    {
    }

    private void updateBlurShow(float val)
    {   // ブラーの率を動かす
        // Storing the rate lets later depth tweens and rate tweens start from it.
        _rate = val;
        updateBlurObjVal(val, true);
    }

    private void updateBlurDOFZ(float val)
    {   // ブラーの開始地点を動かす
        // The value is a depth, so the false flag tells the per-object methods to treat it as the
        // focus z and take the rate from elsewhere.
        updateBlurObjVal(val, false);
    }

    private void updateBlurObjVal(float val, bool isShowAnimation)
    {   // ブラーの率、ブラーの開始地点を変更する
        foreach(var t in _draw.TalkChars) {
            updateBlurTalkChar(t, val, isShowAnimation);
        }
        foreach(var d in _draw.SpriteBGs) {
            updateBlurBGImg(d, val, isShowAnimation);
        }
        foreach(var d in _draw.SpriteEFCGs) {
            updateBlurBGImg(d, val, isShowAnimation);
        }
        foreach(var e in _draw.SpriteEFBGs) {
            updateBlurBGImg(e, val, isShowAnimation);
        }

		// Front effects join the pass only after setDOFFontOn.
		if (!_isExceptFront) {
	        foreach(var d in _draw.SpriteFrontEFs) {
	            updateBlurBGImg(d, val, isShowAnimation);
	        }
		}
    }

    private void updateShaderValueObjVal(float val)
    {   // シェーダーで値を変更する
        foreach(var t in _draw.TalkChars) {
            updateShadersTalkChar(t, sdname, sdvalue, val);
        }
        foreach(var d in _draw.SpriteBGs) {
            updateShaderValue(d, sdname, sdvalue, val);
        }
        foreach(var d in _draw.SpriteEFCGs) {
            updateShaderValue(d, sdname, sdvalue, val);
        }
        foreach(var d in _draw.SpriteEFBGs) {
            updateShaderValue(d, sdname, sdvalue, val);
        }
		
		if (!_isExceptFront) {
	        foreach(var d in _draw.SpriteFrontEFs) {
	            updateShaderValue(d, sdname, sdvalue, val);
	        }
		}
    }

    // --------------------------------- TalkChar
    private void setBlurShaderTalkChar(csTalkChar obj)
    {
        Material matRear  = obj.TexRear.material;
        Material matFront = obj.TexFront.material;

        if (matRear != null && !( matRear.name.Equals("Default") )) {
            matRear.shader = Shader.Find("Default");
            matRear.SetFloat("_BlurSize", 0.0f);
        }
        if (matFront != null && !( matFront.name.Equals("Default") )) {
            matFront.shader = Shader.Find("Default");
            matFront.SetFloat("_BlurSize", 0.0f);
        }
    }

    private void updateBlurTalkChar(csTalkChar obj, float val, bool isShowAnimation)
    {   // TalkChar単位のブラーの率を変更する
        // With the flag set, val is the rate and _dofZ the focus; otherwise val is the focus and
        // _rate the rate. For example _dofZ 0, z -200, rate 1 and width 1000 give 0.00675.
        float blur = isShowAnimation ?
            setBlur(this._dofZ, obj.transform.localPosition.z, kMaxRange, val, obj.getWidth()) :
            setBlur(val, obj.transform.localPosition.z, kMaxRange, this._rate, obj.getWidth());

        Material matRear  = obj.TexRear.material;
        Material matFront = obj.TexFront.material;

        if (matRear != null && matRear.HasProperty("_BlurSize")) {
            matRear.SetFloat("_BlurSize", blur);
        }
        if (matFront != null && matFront.HasProperty("_BlurSize")) {
            matFront.SetFloat("_BlurSize", blur);
        }

        // エフェクト
        UIUnityRenderer eff = obj.AniSpriteE.GetComponent<UIUnityRenderer>();
        // Effect materials get the same blur as the body, skipping any without _BlurSize.
        if (eff != null) {
            Material[] mats = eff.getMats();
            foreach(Material mat in mats) {
                if (mat != null && mat.HasProperty("_BlurSize")) {
                    mat.SetFloat("_BlurSize", blur);
                }
            }
        }

        // アニメーション生成エフェクト
        {
            UIUnityRenderer eff2 = obj.AniSpriteM.GetComponent<UIUnityRenderer>();
            if (eff2 != null) {
                Material[] mats = eff2.getMats();
                foreach(Material mat in mats) {
                    if (mat != null && mat.HasProperty("_BlurSize")) {
                        mat.SetFloat("_BlurSize", blur);
                    }
                }
            }
        }
    }

    // --------------------------------- BGImg
    private void setBlurShaderBGImg(csStoryBGImg obj)
    {
        Material mat  = obj.Tex.material;

        // Same preparation as for characters, for the single texture material.
        if (mat != null && !( mat.name.Equals("Default") )) {
            mat.shader = Shader.Find("Default");
            mat.SetFloat("_BlurSize", 0.0f);
        }
    }

    // --------------------------------- シェーダー値更新
    private void updateShadersTalkChar(csTalkChar obj, string shaderName, string propertyName, float val)
    {
        // Nothing is done without both names, so a shader preset must have set sdname and sdvalue
        // first.
        if (obj == null || string.IsNullOrEmpty(shaderName) || string.IsNullOrEmpty(propertyName)) {
            return;
        }

        Material matRear  = obj.TexRear.material;
        Material matFront = obj.TexFront.material;

        // Matching on the shader name keeps the value off materials that merely share the property
        // name.
        if (matRear != null && matRear.shader != null && matRear.shader.name.Equals(shaderName) &&
          matRear.HasProperty(propertyName)) {
            matRear.SetFloat(propertyName, val);
        }
        if (matFront != null && matFront.shader != null && matFront.shader.name.Equals(shaderName) &&
            matFront.HasProperty(propertyName)) {
            matFront.SetFloat(propertyName, val);
        }
        UIUnityRenderer eff = obj.AniSpriteE.GetComponent<UIUnityRenderer>();
        if (eff != null) {
            Material[] mats = eff.getMats();
            foreach(Material mat in mats) {
                if (mat != null && mat.shader != null && mat.shader.name.Equals(shaderName) && mat.HasProperty(propertyName)) {
                    mat.SetFloat(propertyName, val);
                }
            }
        }
        // アニメーション生成エフェクト
        {
            UIUnityRenderer eff2 = obj.AniSpriteM.GetComponent<UIUnityRenderer>();
            if (eff2 != null) {
                Material[] mats = eff2.getMats();
                foreach(Material mat in mats) {
                    if (mat != null && mat.shader != null && mat.shader.name.Equals(shaderName) && mat.HasProperty(propertyName)) {
                        mat.SetFloat(propertyName, val);
                    }
                }
            }
        }
    }

    private void updateBlurBGImg(csStoryBGImg obj, float val, bool isShowAnimation)
    {   // BGImg単位のブラーの率を変更する
        // Unlike characters, the depth path here uses a fixed rate of 1 instead of _rate.
        float blur = isShowAnimation ?
            setBlur(this._dofZ, obj.transform.localPosition.z, kMaxRange, val, obj.getWidth()) :
            setBlur(val, obj.transform.localPosition.z, kMaxRange, 1.0f, obj.getWidth());

        Material mat  = obj.Tex.material;

        if (mat != null && mat.HasProperty("_BlurSize")) {
            mat.SetFloat("_BlurSize", blur);
        }

        // エフェクト
        UIUnityRenderer eff = obj.AniSprite.GetComponent<UIUnityRenderer>();
        if (eff != null) {
            Material[] mats = eff.getMats();
            foreach(Material mat2 in mats) {
                if (mat2 != null && mat2.HasProperty("_BlurSize")) {
                    mat2.SetFloat("_BlurSize", blur);
                }
            }
        }
    }

    private void updateShaderValue(csStoryBGImg obj, string shaderName, string propertyName, float val)
    {   // BGImg単位のシェーダー値を変更する
        if (obj == null || string.IsNullOrEmpty(shaderName) || string.IsNullOrEmpty(propertyName)) {
            return;
        }

        Material mat = obj.Tex.material;
        if (mat != null && mat.shader != null && mat.shader.name.Equals(shaderName) && mat.HasProperty(propertyName)) {
            mat.SetFloat(propertyName, val);
        }

        UIUnityRenderer eff = obj.AniSprite.GetComponent<UIUnityRenderer>();
        if (eff != null) {
            Material[] mats = eff.getMats();
            foreach(Material mat2 in mats) {
                if (mat2 != null && mat2.shader != null && mat2.shader.name.Equals(shaderName) && mat2.HasProperty(propertyName)) {
                    mat2.SetFloat(propertyName, val);
                }
            }
        }
    }

    // ブラー計算
    public float setBlur(float dofZ, float myZ, float maxZ, float value, float width)
    {
        // Blur is width factor times depth factor times normalised distance times value. Example:
        // dofZ 0, myZ -200, maxZ -800, value 1, width 1000 give sa2 = 200 / 800 = 0.25, width2 =
        // (16 + 20) / 1000 = 0.036, a = 0.036 × 600 / 800 = 0.027, blur = 0.027 × 0.25 = 0.00675.
        float sa  = dofZ - myZ;
        sa = Mathf.Abs(sa);

        float ma  = Mathf.Abs(maxZ);

        float myZ2 = Mathf.Abs(myZ);

        float sa2 = sa / ma;

        // Width must be non-zero; wider objects get a smaller factor, so 1000 gives 0.036 and 5000
        // gives 0.02.
        float width2 = (width / 5000.0f * kBlurPixel + 20.0f) / width;

        // Objects nearer z 0 get a larger factor, and at |z| = 800 it is 0.
        float a = width2 * ((ma - myZ2) / ma);
        a = Mathf.Abs(a);

        float blur = a * sa2 * value;

        return blur;
    }
}
