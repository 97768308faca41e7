/*
 * Shows the picked-up side stages and fades the list in once both Start has run and setData has
 * supplied data, in either order. When there is a new side story, its frame fades in with the
 * list, stays for three seconds and fades out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csStoryMapThiefViaCoverFlowSidePickupList : MonoBehaviour
{
	[SerializeField]
	csStoryMapThiefMainSideItem2[] _items;

	UIWidget _widget;
	[SerializeField]
	UIWidget _widgetNewSideStoryFrame;

	bool _started;
	bool _dataSet;
	
	void Awake()
	{
		_widget = gameObject.GetComponent<UIWidget>();
	}

	// Use this for initialization
	void Start () 
	{
		_started = true;
		startAnimation();
	}

	public bool setData(List<ThiefSideMasterData> list, bool isHaveNewStory)
	{
		_dataSet = false;
		// List entries beyond the number of item slots are ignored; every slot, filled or not,
		// marks data as set, so an empty list still triggers the fade when there is at least one
		// slot.
		for (int i = 0 ; i < _items.Length ; ++i)
		{
			if (i < list.Count)
			{
				_items[i].setData(list[i]);
				_dataSet = true;
			}
			else
			{
				MyDebug.Log("No DATA side master data ");
				_dataSet = true;
			}
		}

		_widgetNewSideStoryFrame.gameObject.SetActive(isHaveNewStory);
		startAnimation();

        return _dataSet;
	}

	#region Player Action
	
	void startAnimation()
	{
		// Whichever of Start and setData runs second starts the fade, because each sets its own
		// flag before calling here.
		if (_started && _dataSet)
		{
			StartCoroutine(showAnimation());
		}
	}
	
	IEnumerator showAnimation()
	{
		float alpha = 0;

		while (alpha < 1)
		{
			// Alpha rises by one per second, so the fade-in takes about a second; it is then set
			// to exactly 1 in case the last step went over.
			alpha += 1f * Time.deltaTime;
			_widget.alpha = alpha;

			if (_widgetNewSideStoryFrame.gameObject.activeSelf == true)
				_widgetNewSideStoryFrame.alpha = alpha;
			
			yield return null;
		}
		
		alpha = 1;
		_widget.alpha = alpha;

		if (_widgetNewSideStoryFrame.gameObject.activeSelf == true)
		{
			_widgetNewSideStoryFrame.alpha = alpha;

			// 表示のディレイ
			yield return new WaitForSeconds(3f);

			// 消す
			while (alpha > 0.0f)
			{
				// The frame fades out at two per second, about half a second, then is set to
				// exactly 0.
				alpha -= 2.0f * Time.deltaTime;
				_widgetNewSideStoryFrame.alpha = alpha;
				
				yield return null;
			}

			alpha = 0;
			_widgetNewSideStoryFrame.alpha = alpha;
		}
	}
	#endregion
}
