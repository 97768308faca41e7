/*
 * Opens and closes the story menu by playing the "Menu" clip forward or in reverse; the two
 * in-progress flags block new requests until the animation callbacks clear them. Closing resets
 * _isOpen only in evAniOpenStart, not when the reverse play begins.
 */
using UnityEngine;
using P31RestKit;
using Connect.Welleren;
using Connect.Six;
using Connect.Twitter;
using Constants;

public class csStoryMenuThief : csStoryMenuBase
{
    [SerializeField]
    private Animation			_aniOpen;
    [SerializeField]
    private UIPanel             _panel;

    private bool                _isAniOpenNow     = false;
    private bool                _isAniCloseNow    = false;

    public void evAniOpenStart ()
    {
        if (_isAniCloseNow)
        {
            _isAniCloseNow = false;
            _isOpen = false;
            // Depth -2 drops the closed panel behind the others; 570 raises it to 2 before opening
            // so it draws on top.
            _panel.depth = -2;
        }
    }
    
    public void evAniOpenFinish ()
    {
        if (_isAniOpenNow)
        {
            _isAniOpenNow = false;
        }
    }


    public void OnOpenClose()
    {
        if (_isAniOpenNow || _isAniCloseNow)
        {
            return;
        }

        if (IsOpen)
        {
            _aniOpen.GetComponent<Animation>()["Menu"].speed = -1.0f;
            // Reverse playback has to start at the clip's end; from time 0 with speed -1 there
            // would be nothing to play.
            _aniOpen.GetComponent<Animation>()["Menu"].time = _aniOpen.GetComponent<Animation>()["Menu"].length;
            _aniOpen.Play("Menu");
            _isAniCloseNow = true;
        }
        else
        {    
            _panel.depth = 2;

            _isOpen = true;

            _aniOpen.GetComponent<Animation>()["Menu"].speed = 1.0f;
            _aniOpen.GetComponent<Animation>()["Menu"].time = 0;
            _aniOpen.Play("Menu");
            _isAniOpenNow = true;
        }
    }

    public void OnMap()
    {
        sendEventBtnAbort();
    }

    public void OnSetting()
    {
        Debug.Log ("SETTING");
    }

    public void OnShop()
    {
        Debug.Log ("SHOPSHOP");
    }

    public void OnSound()
    {
        Debug.Log ("SOUND SETTING");
    }
};
