/*
 * Switches the quest screen's character between a waiting view and a questing view, with exactly
 * one of the two objects active. PlayOpeningAnimation sets the color alpha to 0 and then plays the
 * attached Animation.
 */
using UnityEngine;

public class csQuestPageCharacter : MonoBehaviour
{
	[SerializeField]
	private GameObject _objWaiting = null;

	[SerializeField]
	private GameObject _objQuesting = null;


	public void SetWaitingView()
    {
        _objWaiting.SetActive(true);
        _objQuesting.SetActive(false);
    }

    public void SetQuestingView()
    {
        _objWaiting.SetActive(false);
        _objQuesting.SetActive(true);
    }


    // 表示アニメーション.
    public void PlayOpeningAnimation()
    {
        var colorUpdater = GetComponent<csColorUpdater>();
        colorUpdater.a = 0;
        colorUpdater.updateAlpha(0);

        var anim = GetComponent<Animation>();
        anim.Play();
    }
}
