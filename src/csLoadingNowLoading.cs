/*
 * Cycles a label through a static list of "Now Loading" strings with a growing number of dots,
 * moving on one entry every duration seconds. The list, index and progress are static, so all
 * instances show the same entry and a new instance continues where the last one stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class csLoadingNowLoading : MonoBehaviour
{
	[SerializeField] private UILabel _labelNowLoading;
	public float duration = 0.3f;
	static int index = 0;
	static float progress = 0;
	static List<string> keyList = null;
	
	void Start()
	{
		if(keyList == null)
		{
			keyList = new List<string>();
			keyList.Add("Now Loading");
			keyList.Add("Now Loading");
			keyList.Add("Now Loading.");
			keyList.Add("Now Loading..");
			keyList.Add("Now Loading...");
		}
		if ((keyList == null) || (keyList.Count == 0))
		{
			Destroy(this.gameObject);
			return;
		}
		
		SetLabel();
	}
	
	void Update()
	{
		if((keyList != null) && (0 < keyList.Count))
		{
			progress += 1.0f / duration * Time.deltaTime;
			if(1.0f < progress)
			{
				progress += -1.0f;
				// The index wraps with the modulo, so after the last entry the label returns to
				// the first.
				index = (index + 1) % keyList.Count;
				SetLabel();
			}
		}
	}
	
	void SetLabel()
	{
		_labelNowLoading.text = keyList[index];
	}
}
