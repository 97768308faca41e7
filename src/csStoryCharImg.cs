// ------------------------------------------------------
// @file    Assets/Scripts/_01_Platform/csStory/StoryCharImg/csStoryCharImg.cs
// @brief   csStoryCharImg
// ------------------------------------------------------
using UnityEngine;

/// <summary>
/// Holds only empty Unity callbacks.
/// </summary>
public class csStoryCharImg : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
