/*
 * Logs the name of the NGUI button currently firing, read through UIButton.current.
 */
using UnityEngine;

public class csTestNGUIDepth : MonoBehaviour {

    public void click()
    {
        Debug.Log(UIButton.current.gameObject.name);
    }
}
