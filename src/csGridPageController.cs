/*
 * Draws page markers for a UIGrid whose centring is driven by UICenterOnChild. Each frame, Update
 * finds the index of the centred child among the grid's children and passes it with the child
 * count to updateObjs. updateObjs rebuilds the markers from the hidden template when the count
 * changes, and otherwise only rescales them when the centred index changes. Markers are spaced 50
 * units apart around the root, and the current one is scaled to 1.2.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class csGridPageController : MonoBehaviour
{
    [SerializeField]
    private GameObject _root;
    [SerializeField]
    private GameObject _temp;
    [SerializeField]
    private UICenterOnChild _center;
    [SerializeField]
    private UIGrid _grid;

    List<GameObject> listObj = new List<GameObject>();
    private int _currentSize;
    private int _currentIndex;

	void Start () 
    {
        // The template stays hidden; each clone is activated on its own in updateObjs.
        _temp.SetActive(false);
	}
	
	// Update is called once per frame
    void Update()
    {
        // The order of GetChildList defines the page indices used for the markers.
        Transform[] childs = _grid.GetChildList().ToArray();
        if (childs != null)
        {
            int size = childs.Length;

            GameObject center = _center.centeredObject;
            if (center != null)
            {
                // If the centred object is not among the grid's children, the index falls back to
                // 0.
                int centerIndex = 0;
                for (int i = 0; i < size; i++)
                {
                    if (childs[i].Equals(center.transform))
                    {
                        centerIndex = i;
                        break;
                    }
                }

                updateObjs(size, centerIndex);
            }
        }
	}

    void updateObjs(int size, int centerIndex)
    {
        // Does nothing when both the count and the centred index are unchanged.
        if (_currentSize != size || _currentIndex != centerIndex)
        {
            if (_currentSize != size)
            {
                _currentSize = size;
                _currentIndex = centerIndex;

                while (listObj.Count > 0)
                {
                    GameObject obj = listObj[0];
                    listObj.RemoveAt(0);
                    // All old markers are destroyed before new ones are created, so listObj always
                    // matches _currentSize.
                    GameObject.Destroy(obj);
                }

                for (int i = 0; i < _currentSize; i++)
                {
                    GameObject obj = GameObject.Instantiate(_temp) as GameObject;
                    obj.SetActive(true);
                    // Setting transform.parent keeps the world scale, so the local scale is reset
                    // to one afterwards.
                    obj.transform.parent = _root.transform;
                    obj.transform.localScale = Vector3.one;
                    listObj.Add(obj);
                }

                // Markers are centred on the root. For example, 3 markers give total 100 and half
                // 50, so their X positions are -50, 0 and 50.
                float margin = 50.0f;
                float total = margin * (listObj.Count-1);
                float half = total * 0.5f;

                float pX = -half;
                foreach (GameObject obj in listObj)
                {
                    csAssistFunc.LocalTransformSetXAndY(obj.transform, pX, 0);
                    pX += margin;

                    obj.transform.localScale = Vector3.one;
                }

                listObj[_currentIndex].transform.localScale = new Vector3(1.2f, 1.2f , 1f);
            }
            else if(_currentIndex!=centerIndex)
            {
                // Only the highlight moves: every marker is reset to scale 1, then the new centre
                // is enlarged.
                _currentIndex = centerIndex;

                foreach (GameObject obj in listObj)
                {
                    obj.transform.localScale = Vector3.one;
                }
                listObj[_currentIndex].transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            }
        }
    }
} 
