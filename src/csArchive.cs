/*
 * Shows a 100-by-100 button labelled F in the top-left corner; pressing it only assigns local path
 * strings. ByteArraysEqual compares two byte arrays by content.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class csArchive : MonoBehaviour 
{
    void Start ()
    {
    }

    void OnGUI()
    {
        if (GUI.Button (new Rect (0, 0, 100, 100), "F")) {
            string path = "/Users/devuser/Desktop/BG.zip";
            string file1 = "/Users/devuser/Desktop/BG/07car_01.zmg";
            string file2 = "/Users/devuser/Desktop/BG/08ban_01.zmg";
            string file3 = "/Users/devuser/Desktop/BG/8nin.zmg";
        }
    }

    /// <summary>
    /// The same reference, including both null, gives true; one null or different lengths gives
    /// false. Otherwise the first differing byte decides; for example, {1,2} against {1,3} stops at
    /// index 1.
    /// </summary>
    public bool ByteArraysEqual(byte[] b1, byte[] b2)
    {
        if (ReferenceEquals(b1, b2))
        {
            return true;
        }

        if (b1 == null || b2 == null)
        {
            return false;
        }

        if (b1.Length != b2.Length)
        {
            return false;
        }

        for (int i = 0; i < b1.Length; i++)
        {
            if (b1[i] != b2[i])
            {
                return false;
            }
        }

        return true;
    }
}
