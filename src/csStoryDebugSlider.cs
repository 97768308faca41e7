/*
 * Maps the debug UISlider's 0 to 1 value onto row indices, and clamps the slider to the share of
 * rows already recorded.
 */
using UnityEngine;

public class csStoryDebugSlider : MonoBehaviour {

		csStory _story;
		UISlider _slider;

		void Awake()
		{
				_story	= FindObjectOfType<csStory>();
				_slider = FindObjectOfType<UISlider>();
		}

		public void OnValueChange( float val )
		{
				int nowCnt = _story._debugRowList.Count;
				float max = (float)_story.Row.MaxIndex;
				// For example, 25 recorded rows out of MaxIndex 100 cap the value at 0.25, and
				// getNowIndex turns that into index 25.
				float maxVal = ((float)nowCnt)/max;

				if( maxVal < val ) {
						_slider.value = maxVal;
				}
		}

		public int getNowIndex()
		{
				float val = _slider.value;
				int idx = (int)Mathf.Floor( (_story.Row.MaxIndex) * val );
				return idx;
		}
}
