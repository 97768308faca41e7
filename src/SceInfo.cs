/*
 * Holds one scene master id in a Unity-serialized field. It starts empty from the parameterless
 * constructor, and resetSceneInfo sets it back to empty.
 */
using System;
using UnityEngine;

[Serializable]
public class SceInfo {
    [SerializeField]
    string _sceneMasterId = String.Empty;

    public SceInfo() {
        _sceneMasterId = string.Empty;
    }
    public SceInfo(string sceneMasterId) {
        _sceneMasterId = sceneMasterId;
    }

    public string SceneMasterId {
        get { return _sceneMasterId; }
        private set { _sceneMasterId = value; }
    }

    public void resetSceneInfo() {
        _sceneMasterId = string.Empty;
    }
}
