/*
 * Scales the items of an NGUI scroll view so the item nearest the view centre grows and its
 * neighbours shrink. Start resolves the UICenterOnChild, builds the item list with Retarget and
 * sets every item to _otherScale. Each Update then asks CenteredObject for the item at the panel
 * centre. It eases that item and up to two items on each side toward their target scales.
 * CenteredObject caches the scroll view and the last centred object.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class csCenterOnChildScale : MonoBehaviour {
	[SerializeField]
	private UICenterOnChild _centerOnChild;

	private List<Transform> _mTargetList;

	private UIScrollView _mScrollView;

	private GameObject _mCenteredObject;

	public float _centerScale = 1.0f;

	public float _otherScale = 0.8f;
	
	public float _farScale = 0.7f;

	public float _scaleSpeed = 15.0f;

	public GameObject centeredObject{
		get{
			return _mCenteredObject;
		}
	}

	void Start(){
		if(_centerOnChild == null){
			_centerOnChild = gameObject.GetComponent<UICenterOnChild>();

		}

		if(_centerOnChild != null){
			Retarget();

			foreach(Transform child in _mTargetList){
				child.localScale = new Vector3(_otherScale, _otherScale, 1f);
			}
		}
	}

	void Update(){
		if(_centerOnChild != null && 0 < _mTargetList.Count){
			GameObject centered = CenteredObject();
			if(centered != null){
				int centerObjIdx = _mTargetList.IndexOf(centered.transform);

				foreach(Transform child in _mTargetList){
					int childIdx = _mTargetList.IndexOf(child);

					int differ = Mathf.Abs(childIdx - centerObjIdx);

					// Items more than two places from the centre keep their scale. Once such an
					// item lies after the centre, every later one does too, so the loop stops.
					// Example: with centre index 3, index 0 is skipped, indexes 1 to 5 are scaled,
					// and the loop breaks at 6.
					if(2 < differ){
						if(centerObjIdx < childIdx){
							break;
						}
						continue;
					}

					if(child == centered.transform){
						Vector3 center_scale = new Vector3(_centerScale, _centerScale, 1.0f);
						// Lerp with t = _scaleSpeed * deltaTime closes a fixed share of the gap
						// each frame. At speed 15 and 60 fps that share is 0.25, so a scale of 0.8
						// reaches 0.85 after one frame. The snap below ends the approach once the
						// scale is within 0.01.
						child.localScale = Vector3.Lerp(child.localScale, center_scale, _scaleSpeed * Time.deltaTime);

						if(Mathf.Abs(center_scale.x - child.localScale.x) < 0.01f){
							child.localScale = center_scale;
						}

						continue;
					}

					// One step from the centre uses _otherScale and two steps use _farScale;
					// larger gaps never reach this line.
					float other_scale = Mathf.Abs(childIdx - centerObjIdx) > 1 ? _farScale : _otherScale;

					Vector3 scale = new Vector3(other_scale, other_scale, 1.0f);

					child.localScale = Vector3.Lerp(child.localScale, scale, _scaleSpeed * Time.deltaTime);

					if(Mathf.Abs(scale.x - child.localScale.x) < 0.01f){
						child.localScale = scale;
					}

					continue;
				}
			}
		}
	}

	//return the object that was closest to being centered
	GameObject CenteredObject()
	{
		if (_centerOnChild == null) return null;
		
		// Figure out the clipped world corners and calculate the mean
		if (_mScrollView == null)
		{
			_mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			
			if (_mScrollView == null) return null;
			
			if (_mScrollView.panel == null) return null;
		}
		
		Vector3[] corners = _mScrollView.panel.worldCorners;
		
		// corners[0] and corners[2] are opposite corners of the clipped panel, so their mean is
		// its centre.
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		
		// Offset this value by the momentum
		Vector3 pickingPoint = panelCenter - _mScrollView.currentMomentum * (_mScrollView.momentumAmount * 0.1f);
		
		float minDistance = float.MaxValue;
		
		Transform currentCenterObjTrans = null;
		
		Transform trans = this._centerOnChild.transform;
		
		int childCount = trans.childCount;
		
		int centeredChildIndex = 0;
		
		for (int i = 0, imax = childCount; i < imax; ++i)
		{
			Transform t = trans.GetChild(i);
			float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);
			
			if (sqrDist < minDistance)
			{
				minDistance = sqrDist;
				currentCenterObjTrans = t;
				centeredChildIndex = i;
			}
		}
		
		// The pick moves only when the nearest child is still the previously centred one and the
		// current drag passes nextPageThreshold. A positive delta selects the previous sibling and
		// a negative delta the next, within the child range. Example: with threshold 10, a
		// horizontal drag of +25 from index 2 selects index 1.
		if (_centerOnChild.nextPageThreshold > 0.0f &&
		    UICamera.currentTouch != null && 
		    _mCenteredObject != null && 
		    _mCenteredObject.transform == trans.GetChild(centeredChildIndex))
		{
			Vector2 totalDelta = UICamera.currentTouch.totalDelta;
			float totalDeltaMag = 0.0f;
			switch(_mScrollView.movement)
			{
			case UIScrollView.Movement.Horizontal:
				totalDeltaMag = totalDelta.x;
				break;
			case UIScrollView.Movement.Vertical:
				totalDeltaMag = totalDelta.y;
				break;
			default :
				totalDeltaMag = totalDelta.magnitude;
				break;
			}
			
			if (totalDeltaMag > _centerOnChild.nextPageThreshold)
			{
				if (centeredChildIndex > 0)
				{
					currentCenterObjTrans = trans.GetChild(centeredChildIndex - 1);
				}
			}
			else if (totalDeltaMag < -_centerOnChild.nextPageThreshold)
			{
				if (centeredChildIndex < (trans.childCount - 1))
				{
					currentCenterObjTrans = trans.GetChild(centeredChildIndex + 1);
				}
			}
		}
		
		_mCenteredObject = currentCenterObjTrans.gameObject;
		return _mCenteredObject;
		
	}

	public void Retarget(){
		_mTargetList = null;

		if(_centerOnChild != null){
			var child = _centerOnChild.gameObject.GetComponentsInChildren<Transform>();

			if(child != null){
				child = child.Where(x => (gameObject != x.gameObject) && (x.parent == gameObject.transform)).ToArray();

				_mTargetList = new List<Transform>(child);
			}
		}
	}
}
