using UnityEngine;

/// <summary>
/// ボタンを最初から押せないようにする
/// </summary>
[RequireComponent(typeof(UIButton))]
public class csCantFirstTimeButton : MonoBehaviour {
    // Use this for initialization
    void Start() {
        // Disabled only during the first session; the button is never re-enabled by this script.
        if(C.GM().GameInfo.UserInfo.IsFirstTimePlay) {
            UIButton button = GetComponent<UIButton>();
            button.isEnabled = false;
        }
    }
}
