/// <summary>
/// Replaces every pixel exactly equal to cfrom with cto, then applies the change; the texture must
/// be readable.
/// </summary>
public class csColorChange{

    public static void ChangeColor(UnityEngine.Texture2D f, UnityEngine.Color cfrom, UnityEngine.Color cto)
    {
        var fs = f.GetPixels();

        for (var i = 0; i < fs.Length; ++i)
        {
            if (fs[i] == cfrom)
            {
                fs[i] = cto;
            }
        }

        f.SetPixels(fs);
        f.Apply();
    }
}
