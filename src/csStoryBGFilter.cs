using UnityEngine;

/// <summary>
/// Colour filter over the story background: a row's animation key names the filter image
/// ("FILTER/<key>" in the documents folder); a key without an image hides the filter.
/// </summary>
public class csStoryBGFilter : MonoBehaviour
{
	[SerializeField]
	private UITexture _texFilter;

	public void LoadFilter(string key)
	{
		Texture2D tex = null;
		if (!string.IsNullOrEmpty(key))
		{
			tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("FILTER/" + key);
		}
		_texFilter.mainTexture = tex;
		_texFilter.enabled = (tex != null);
	}
}
