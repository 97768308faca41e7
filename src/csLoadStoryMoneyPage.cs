/*
 * Plays one of four named loading animations, chosen at random on wake and looped; the three
 * progress update methods take text but leave the page unchanged.
 */
using UnityEngine;


public class csLoadStoryMoneyPage : MonoBehaviour 
{
	[SerializeField]
	private Animation _animation;

    // Use this for initialization
    private void Awake()
    {
        string[] arrAnimName = {"LoadAnimation01", "LoadAnimation02", "LoadAnimation03", "LoadAnimation04"};
        // Random.Range with int bounds excludes the upper bound, so num is 0 to 3 and always
        // indexes one of the four names.
        int num = Random.Range(0, 4);
                
        _animation.clip = _animation.GetClip(arrAnimName[num]);
        _animation.wrapMode = WrapMode.Loop;
        _animation.Play();
    }

    public void UpdateProcMem(string mem)
    {
    }

    public void UpdateProcPer(string per)
    {
    }

    public void UpdateProcName(string name)
    {
    }
}
