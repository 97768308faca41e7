/*
 * Debug popup that previews an already played story row picked with csStoryDebugSlider, and can
 * jump the story back to that row.
 */
using UnityEngine;

public class csStoryDebugRewindPopup :MonoBehaviour{

		csStory _story;
		csStoryDebugSlider _slider;

		[SerializeField]
		UILabel _label;

		[SerializeField]
		UILabel _labelIdx;

		csStory.RowData _row;

		public static void show()
		{
				GameObject baseObject = NGUITools.AddChild( C.MAINROOT(), Resources.Load("Prefabs/Story/StoryDebugRewindPopup") as GameObject );
				baseObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				csAssistFunc.LocalTransformSetZ( baseObject.transform, -300.0f );

				UIPanel up = baseObject.GetComponent<UIPanel>();
				// The panel depth is set one above the current foreground popup depth, so this
				// popup draws over it.
				up.depth = csPopup.getForegroundDepth() + 1;
		}

		void Awake()
		{
				_story = FindObjectOfType<csStory>();
				_slider = FindObjectOfType<csStoryDebugSlider>();
		}

		void Update()
		{
				int idx = _slider.getNowIndex();
				// An index at or past the count of rows recorded in _debugRowList has not been
				// played yet. In that case _row keeps its previous value, so OnJump still jumps to
				// the last row that was previewed.
				if( idx < _story._debugRowList.Count ) {
						_row = _story._debugRowList[idx];
						_label.text = _row.Content;
						_labelIdx.text = _row.Idx.ToString();
				}
				else {
						_label.text = "まだ再生できてません ...";
				}
		}

		public void OnCancel()
		{
				DestroyObject( this.gameObject );
		}

		public void OnJump()
		{
				// _row stays null until Update has previewed at least one recorded row.
				if( _row != null ) {
						_story.testJumpAtRowData( _row );
						DestroyObject( this.gameObject );
				}
				else {
						Debug.Log("ARARA ...");
				}
		}
}
