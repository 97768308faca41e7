/*
 * Shows which page of a centered scroll list is in view, as "current / total", and lets the player
 * jump to a page by number. Each frame it counts the active children of the grid and watches which
 * child the centering component has centered. When that child changes, it finds the child's
 * position among the active children and rewrites both labels.
 */
using UnityEngine;
using System;

/// <summary>
/// Page가 몇 번째에 있는지 숫자 알려주기
/// </summary>
public class csStoryMapThiefPageController : MonoBehaviour
{

    [SerializeField]
    private UICenterOnChild _center;

    [SerializeField]
    private GameObject _objGrid;

    [SerializeField]
    private UILabel _labelPageCount;
    [SerializeField]
    private UILabel _labelPageCountMax;

    private GameObject _centerObj;

    private int _childCnt;

    private int _curPageNum;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // 차일드 변경사항 
        var tempChilds = getChilds(_objGrid);
        // The count is refreshed every frame, but the labels only change when the centered child
        // changes, so a new count appears on the next page change.
        int tempChildCnt = tempChilds.size;
        if(_childCnt != tempChildCnt) {
            _childCnt = tempChildCnt;
        }


        if(_centerObj != _center.centeredObject) {
            // 간단한 숫자만 바꾼다.
            _centerObj = _center.centeredObject;

            // If the centered object is not among the active children, _curPageNum keeps its
            // previous value.
            var array = tempChilds.ToArray();
            for(var i = 0; i < array.Length; i++) {
                if(array[i].gameObject.Equals(_centerObj)) {
                    _curPageNum = i;
                    break;
                }
            }

            // The index is zero-based, so the third child displays as "3".
            _labelPageCount.text = "[b]" + (_curPageNum+1) + "[/b]";
            _labelPageCountMax.text = " / " + _childCnt;
        }
    }

    public void OnTapPage()
    {
        int minPageNo = 1; // 시작 페이지는 1
        // The popup receives the zero-based current index and the number of active children.
        csSelectNumberPopup popup = csSelectNumberPopup.createInstanceFromPrefab(_curPageNum, _childCnt, null);
        popup.evSelected += (int num) =>
        {
            // 숫자는 1부터 시작이니까 물음표 쉐키한테 알려주는 값은 -1 해줘야한다.
            num = num - minPageNo;
            // A selection below 1 is clamped to the first page; a number past the last active
            // child is ignored.
            if(num < 0) num = 0;

            var array = getChilds(_objGrid).ToArray();
            if(num < array.Length) {
                _center.CenterOn(array[num]);
            }
        };
    }

    BetterList<Transform> getChilds(GameObject obj)
    {
        var grid = obj.transform;

        BetterList<Transform> list = new BetterList<Transform>();

        // Only active children are listed, in hierarchy order, so page numbers skip any hidden
        // children.
        for(int i = 0; i < grid.childCount; ++i) {
            var child = grid.GetChild(i);

            if(child && NGUITools.GetActive(child.gameObject))
                list.Add(child);
        }

        return list;
    }
}
