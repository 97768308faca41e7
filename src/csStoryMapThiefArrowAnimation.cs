using UnityEngine;

/// <summary>
/// The left and right paging arrows; each shows only while paging that way is possible.
/// </summary>
public class csStoryMapThiefArrowAnimation : MonoBehaviour
{
	[SerializeField] private GameObject _objLeft;
	[SerializeField] private GameObject _objRight;

	public bool LeftEnable
	{
		get { return _objLeft.activeSelf; }
		set { _objLeft.SetActive(value); }
	}

	public bool RightEnable
	{
		get { return _objRight.activeSelf; }
		set { _objRight.SetActive(value); }
	}
}
