/*
 * Draws one unlabelled 100x100 button at (0,300) that makes the shared csGameManager draw its
 * loading display.
 */
using UnityEngine;

public class csTestDepth : MonoBehaviour {


    void OnGUI()
    { 


        if( GUI.Button(new Rect(0,300,100,100), string.Empty ) )
        {
            SingletonMonoBehaviour<csGameManager>.ShareInstance<csGameManager>().DrawLoading();
        }

    }
}
