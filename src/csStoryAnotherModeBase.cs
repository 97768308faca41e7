/*
 * Abstract base for a story sub-mode. It holds four callbacks into the main story and a
 * csStoryAnimation. Subclasses receive rows through setRowData and report through
 * isEnableNextRowData whether the next row may be fed.
 */
using UnityEngine;

public abstract class csStoryAnotherModeBase : MonoBehaviour {

		public delegate void FinishedAnotherMode();
		protected FinishedAnotherMode _evFinishedAnotherMode;

		public delegate void NextRowAnotherMode();
		protected NextRowAnotherMode _evNextRow;

		public delegate void NeedResetMainStoryDraws();
		protected NeedResetMainStoryDraws _evResetMainStory;

		public delegate void MoveHome();
		protected MoveHome _evMoveHome;

		protected csStoryAnimation _storyAni;

		public abstract bool setRowData( csStory.RowData row, csStoryDataManager dataManager, csStoryDatas storyDatas );

		public abstract bool isEnableNextRowData();
}
