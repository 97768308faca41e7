/*
 * Counts down to the current detective story's sale end time and shows the remaining time on a
 * label, then destroys its own game object when the countdown finishes, or at once when no end
 * time is set.
 */
using UnityEngine;


public class csStoryMapDetect2ItemSaleTimer : MonoBehaviour
{
	[SerializeField] UILabel _labelTimer = null;

	csTargetTimer _timer = null;

	void Start()
	{
		StoryInfoDetect storyInfoDetect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();

		// 終了時間を持っていれば計測開始
		if(storyInfoDetect != null && !string.IsNullOrEmpty(storyInfoDetect.StrSaleEndTime))
		{
			this._timer = new csTargetTimer(storyInfoDetect.SaleEndTime);
			this._timer.evUpdateTimeStr += ((string str) => {
				this._labelTimer.text = csGameManager.GetString("SM000032") + str;
			}); 
			this._timer.Start();

			// Clearing the field first makes any repeated finish event do nothing, and leaves
			// OnDestroy nothing to clear.
			this._timer.evFinished += (() => {
				if(this._timer != null)
				{					
					this._timer = null;
					
					GameObject.DestroyObject(this.gameObject);
				}
			});
		}
		// 終了時間を持っていなかったら消しとく
		else {
			GameObject.DestroyObject(this.gameObject);
		}
	}

	void OnDestroy()
	{
		if(this._timer != null)
		{
			this._timer = null;
		}
	}
}
