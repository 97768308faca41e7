/*
 * Holds three Unity-serialized share flags that start false. setFlags writes all three at once and
 * clearData sets them all back to false; other code can only read them through the getters.
 */
using System;
using UnityEngine;

[Serializable]
public class ShareInfo {
    [SerializeField] private bool _isEnableTwitter;
    [SerializeField] private bool _isEnableFacebook;
    [SerializeField] private bool _isEnableLine;

    public bool IsEnableTwitter {get { return _isEnableTwitter; } }
    public bool IsEnableFacebook {get { return _isEnableFacebook; } }
    public bool IsEnableLine {get { return _isEnableLine; } }

    public ShareInfo() {
    }

    /// <summary>
    /// The argument order is Facebook, Twitter, Line, which differs from the order of the fields
    /// and properties, so swapping arguments silently enables the wrong service.
    /// </summary>
    public void setFlags(bool fb, bool tw, bool ln) {
        _isEnableFacebook = fb;
        _isEnableTwitter  = tw;
        _isEnableLine     = ln;
    }

    public void clearData() {
        _isEnableTwitter  = false;
        _isEnableLine     = false;
        _isEnableFacebook = false;
    }
}
