/*
 * Draws the camera's view once per frame with a replacement shader, then runs the result through a
 * post-process material that applies blurPower as _BlurAmt. The screen size is passed to the
 * material only once, in Start.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode()]
public class SelectiveBlurEffect : MonoBehaviour {

	public Shader blurReplacementShader;

	public Material postProcessMaterial;
	public float blurPower = 1.0f;

	// back buffer and target texture
	private RenderTexture backBuffer;
	private RenderTexture dstRender;

	void Start()
	{
		backBuffer = new RenderTexture(Screen.width, Screen.height, 1, RenderTextureFormat.ARGB32);
		// Turning the camera off stops its normal render, so frames come only from the
		// RenderWithShader call in Update. That call draws each object with the subshader whose
		// "RenderType" tag matches.
		GetComponent<Camera>().enabled = false;
		
		postProcessMaterial.SetFloat("_ScreenWidth", Screen.width);
		postProcessMaterial.SetFloat("_ScreenHeight", Screen.height);
	}

	void Update () {
		GetComponent<Camera>().RenderWithShader(blurReplacementShader,"RenderType");
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		postProcessMaterial.SetFloat("_BlurAmt", blurPower);
		Graphics.Blit (src, dest, postProcessMaterial);
		dstRender = dest;
	}
}
