/*
 * Runs each image this camera renders through a post-process material, passing screen size once at
 * start and the blur strength every frame before blitting.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class csEffectBlur01 : MonoBehaviour
{
    public Material postProcessMaterial;
    public float blurPower = 1;

    void Start()
    {
        postProcessMaterial.SetFloat("_ScreenWidth", Screen.width);
        postProcessMaterial.SetFloat("_ScreenHeight", Screen.height);
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        postProcessMaterial.SetFloat("_BlurAmt", blurPower);
        Graphics.Blit(src, dest, postProcessMaterial);
    }
}
