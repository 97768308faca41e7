/*
 * Draws a scroll indicator for a paged grid. One back item is spaced evenly between a first and a
 * last marker for each page, and the _objTemp marker moves onto the back item of the centered
 * page. Tapping a back item centers the grid on that page. Each frame the page count is recomputed
 * and the back items are rebuilt when it changes. A main-story bar uses the active child positions
 * directly; a side-story bar converts them through csSideStoryPageGrid and uses the side centering
 * component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csStoryMapThiefScrollBar : MonoBehaviour
{
    [SerializeField]
    private GameObject _objFirst;

    [SerializeField]
    private GameObject _objLast;

    [SerializeField]
    private GameObject _objTemp;

    [SerializeField]
    private csStoryMapThiefScrollBarBackItem _objBack;

    [SerializeField]
    private UICenterOnChild _center;

    [SerializeField]
    private csCenterOnChildForSideStory _centerSide;


    [SerializeField]
    private GameObject _objGrid;

    /// <summary>
    /// When false, page counts and indexes are converted through csSideStoryPageGrid instead of
    /// using grid positions directly.
    /// </summary>
    [SerializeField]
    private bool _isMain = true;

    private GameObject _centerObj;

    private int _childCnt;

    private List<csStoryMapThiefScrollBarBackItem> _objBackList = new List<csStoryMapThiefScrollBarBackItem>();


    void Update()
    {
        // 차일드 변경사항 
        var tempChilds = getChilds(_objGrid);
        // The side story count is converted from the number of active children and reduced by 2.
        int tempChildCnt = _isMain ? tempChilds.size : 
                csSideStoryPageGrid.convertObjectIndex(tempChilds.size) - 2;
        if(_childCnt != tempChildCnt) {
            _childCnt = tempChildCnt;
            // Back items are rebuilt only when the count changes, not on every frame.
            createBackItems();
        }


        // A bar without a UICenterOnChild follows the side story centering component.
        if(_center == null) {
            if(_centerObj != _centerSide.centeredObject) {
                _centerObj = _centerSide.centeredObject;
                var array = tempChilds.ToArray();
                for(int i = 0; i < array.Length; i++) {
                    int index = csSideStoryPageGrid.convertObjectIndex(i);
                    index -= 1; // 까봤는데 비어있는 곳이 나와서; 이거라도 맞춰줍니다.
                    if(array[i].gameObject.Equals(_centerObj)) {
                        // If the converted index has no back item, the marker stays where it is.
                        if(index < _objBackList.Count)
                            _objTemp.transform.LocalTransformSetX(_objBackList[index].transform.localPosition.x);
                        break;
                    }
                }
            }
        } else {
            if(_centerObj != _center.centeredObject) {
                _centerObj = _center.centeredObject;
                var array = tempChilds.ToArray();
                for(int i = 0; i < array.Length; i++) {
                    // For the main story, the child's position among active children is the back
                    // item index directly.
                    int index = i;
                    if(array[i].gameObject.Equals(_centerObj)) {
                        if(index < _objBackList.Count)
                            _objTemp.transform.LocalTransformSetX(_objBackList[index].transform.localPosition.x);
                        break;
                    }
                }
            }
        }
    }

    BetterList<Transform> getChilds(GameObject obj)
    {
        var grid = obj.transform;

        BetterList<Transform> list = new BetterList<Transform>();

        for(int i = 0; i < grid.childCount; ++i) {
            var child = grid.GetChild(i);

            if(child && NGUITools.GetActive(child.gameObject))
                list.Add(child);
        }

        return list;
    }

    private void createBackItems()
    {
        // Existing back items are destroyed first, so a rebuild never leaves duplicates.
        while(_objBackList.Count > 0) {
            var obj = _objBackList[0].gameObject;
            _objBackList.RemoveAt(0);
            Destroy(obj);
        }

        // With one page or none, no back items are created and the marker is not moved by later
        // updates.
        if(_childCnt <= 1) {
            return;
        }

        float sx = _objFirst.transform.localPosition.x;
        float ex = _objLast.transform.localPosition.x;

        float d = ex - sx;
        // Items are spread evenly from the first marker to the last. For example, sx = -200, ex =
        // 200 and 5 pages give a gap of 100 and positions -200, -100, 0, 100 and 200.
        float gap = d / (_childCnt - 1);

        for(int i = 0; i < _childCnt; i++) {
            GameObject newObj = GameObject.Instantiate(_objBack.gameObject);
            newObj.SetActive(true);
            newObj.transform.parent = gameObject.transform;
            newObj.transform.localScale = new Vector3(1, 1, 1);
            // Every item takes the first marker's y position.
            newObj.transform.localPosition = new Vector3(sx + gap * i, _objFirst.transform.localPosition.y);
            var obj = newObj.GetComponent<csStoryMapThiefScrollBarBackItem>();
            obj.index = i;
            _objBackList.Add(obj);
            // Each copy reports its own stored index back through touchIndex.
            obj.evClickItem += (int index) =>
            {
                touchIndex(index);
            };
        }

        // The template stays hidden once the copies exist.
        _objBack.gameObject.SetActive(false);
    }

    private void touchIndex(int index)
    {
        // For side stories the tapped index is shifted by 1 before being converted back to a grid
        // child position.
        index = _isMain ? index : csSideStoryPageGrid.originalConverIndex(index + 1);
        var array = getChilds(_objGrid).ToArray();
        // An index beyond the active children is ignored.
        if(index < array.Length) {
            if(_center == null) {
                _centerSide.CenterOn(array[index]);
            } else {
                _center.CenterOn(array[index]);
            }
        }
    }
}
