/*
 * Drives a progress bar from the story's thief data. While playing, each frame it computes a row
 * index, divides it by the stage row count and clamps the result to 0..1. It saves that value as
 * save-manager progress and moves the slider to it. Start takes the story from the status view and
 * plays unless _playAwake is off; Play and Pause only gate Update.
 */
using UnityEngine;

public class csStoryThiefPlayProgressBar : MonoBehaviour {
	[SerializeField]
	private csStoryUserStatusView _statusView = null;

	[SerializeField]
	private UIProgressBar _slider = null;

	[SerializeField]
	private bool _playAwake = true;

	private csStory _story = null;
	private int _stageRowCnt = 0;
	private int _currentRowCnt = 0;
	private int _currentIndex = -1;
	
	private bool _isPlaying = false;


	// Use this for initialization
	void Start () {
		this._story = this._statusView.Story;
		if ( this._playAwake ) {
			this.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if ( ! this._isPlaying ) {
			return;
		}

		csStoryDatasThief storyDatas = this._story.GetStoryDatas<csStoryDatasThief>();
		this._stageRowCnt = storyDatas.StageRowCnt;
		this._currentRowCnt = storyDatas.CurrentRowCnt;

		// With no stage rows no ratio can be formed, so the bar is left unchanged.
		if (this._stageRowCnt <= 0) {
			return;
		}

		int currentIndex = 0;
		switch ( C.kPROJECT) {
		case C.PROJECT.DETECT2 : currentIndex = this._currentRowCnt + this._story.Row.Idx; break;
		case C.PROJECT.SUMATORI : currentIndex = this._currentRowCnt + this._story.Row.Idx; break;
		default : currentIndex = this._currentRowCnt + this._story.Row.CurrentIndex; break;
		}

		// Work happens only when the index changes, so the tween is not restarted every frame.
		if ( this._currentIndex != currentIndex ) {
			this._currentIndex = currentIndex;

			// Example: 30 rows already counted plus a row index of 5, over 70 stage rows, gives
			// 35/70 = 0.5.
			float next = ( (float)currentIndex / (float)this._stageRowCnt );
			float nextVal = Mathf.Clamp01(next);

			if ( this._story.GetSaveManager<csStorySaveManagerThief>() != null ) {
				this._story.GetSaveManager<csStorySaveManagerThief>().Progress = nextVal;
			}

			// At the first row, or when the value falls or stays the same, the slider jumps
			// directly. Only increases animate, over 2 seconds through updateVal.
			if ( this._story.Row.CurrentIndex == 0 ) {
				iTween.Stop(this.gameObject);
				this.updateVal(nextVal);
			}
			else if ( nextVal <= this._slider.value) {
				iTween.Stop(this.gameObject);
				this.updateVal(nextVal);
			}
			else {
				iTween.Stop(this.gameObject);
				iTweenManager.PlayWithHashTable("alpha", this._slider.value, nextVal, 2, "updateVal", iTween.EaseType.linear.ToString(), this.gameObject);
			}
		}

	}

	private void updateVal(float val) {
		this._slider.value = val;
	}

	public void Play() {
		this._isPlaying = true;
	}

	public void Pause() {
		this._isPlaying = false;
	}


}
