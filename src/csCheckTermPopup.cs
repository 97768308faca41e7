/*
 * Implements the terms-of-use consent popup. Consent is a PlayerPrefs entry under a key produced
 * by csAssistFunc.EncriptString, and IsNeedTerms reports true until OnAgree writes that key.
 * OnAgree records consent and closes the popup via OnBack. evEnd is overridden to raise
 * evClosedPopup before the base handling. OnNO only shows a message popup and leaves this one
 * open.
 */
using UnityEngine;

public class csCheckTermPopup : csPopupComponentBase
{
    [SerializeField]
    public static csCheckTermPopup createFromFrefab()
    {
        var popup = csAssistFunc.LoadTargetProjectPrefab<csCheckTermPopup>(C.MAINROOT(), "Common", "CheckTermPopup");
        // The popup starts at 1% scale in X and Y.
        popup.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
        return popup;
    }

    public delegate void ClosedPopup();
    private ClosedPopup _onClosedPopup;


    public event ClosedPopup evClosedPopup
    {
        add
        {
            _onClosedPopup += value;
        }
        remove
        {
            _onClosedPopup -= value;
        }
    }


    /// <summary>
    /// Only the existence of the key counts; the stored value 1 is never read.
    /// </summary>
    public static bool IsNeedTerms()
    {
        string key = csAssistFunc.EncriptString("kuserkeycheckterms");
        var hasKey = PlayerPrefs.HasKey(key);
        return !hasKey;
    }

    private static void CheckedTerms()
    {
        string key = csAssistFunc.EncriptString("kuserkeycheckterms");
        PlayerPrefs.SetInt(key, 1);
    }

    protected override void Awake()
    {
        base.Awake();
    }


    public void OnAgree()
    {
        CheckedTerms();
        OnBack();
    }

    protected override void evEnd()
    {
        if (_onClosedPopup != null)
        {
            _onClosedPopup();
        }
        base.evEnd();
    }

    public void OnShowTerm()
    {
        csWebView.ShowTerms();
    }

    /// <summary>
    /// Each project uses its own popup type and string lookup. Declining stores nothing, so
    /// IsNeedTerms stays true.
    /// </summary>
    public void OnNO()
    {
        if (C.kPROJECT == C.PROJECT.DETECT2)
        {
            csPopup.showPopup(ePOPUP_TYPE.OK, csGameManager.GetLocalString("CM000004"), csGameManager.GetLocalString("CM000005"));
        }
        else if (C.kPROJECT == C.PROJECT.SUMATORI)
        { 
            csPopup.showPopup(ePOPUP_TYPE.OK_WITHOUT_CLOSE, null, csGameManager.GetLocalString("CM000005"));
        }
        else
        {
            csPopup.showPopup(ePOPUP_TYPE.OK, csGameManager.GetString("CM000010"), csGameManager.GetString("CM000015"));
        }
    }
}
