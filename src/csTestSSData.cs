/*
 * Shows a live status line for the SsSprite on this object. Start caches the sprite and starts
 * UpdateView. Every half second, UpdateView makes sure a child label exists, then writes the
 * target name, index, animation number, play count and play state into it.
 */
using UnityEngine;
using System.Collections;

public class csTestSSData : MonoBehaviour {

	public GameObject _target;
	public int _idx;
	public string _dir;
	public string _filename;
	public int _anim;
    public UIFont _font;

	private UILabel _label;
	private SsSprite _sprite;

	// Use this for initialization
	void Start () {        
		_sprite = gameObject.GetComponent<SsSprite>();		
		StartCoroutine(UpdateView());
	}
	
    void CreateInstance()
    {
        // A label is only made when none exists among the children; otherwise the existing
        // one is used.
        UILabel lbl = gameObject.GetComponentInChildren<UILabel>();
        
        if ( lbl == null )
        {
            GameObject go_child = new GameObject("Label_stat");
            _label = go_child.AddComponent<UILabel>();
            _label.bitmapFont = _font;
            _label.fontSize = 25;
            UIWidget widget = go_child.AddComponent<UIWidget>();
            widget.depth = 3;
            go_child.transform.parent = gameObject.transform;
            // Random.Range(0,4) on ints gives 0 to 3, so the label sits at y 250, 270, 290 or 310.
            go_child.transform.localPosition = new Vector3(0, 250 + 20 * Random.Range(0,4), 1);
        }
        else
        {
            _label = lbl;
        }
    }

	IEnumerator UpdateView()
	{
        while (true)
        {

            yield return new WaitForSeconds(0.5f);
            CreateInstance();

            // A label found among the children may lack a font, so _font is filled in on each
            // pass.
            if (_label.bitmapFont == null)
            {
                _label.bitmapFont = _font;
            }
            string stat = null;
            if (_sprite != null)
            {
                stat = _sprite.IsPlaying() ? "PLAY" : "STOP";
            }
            
            // A play count of zero or less is shown as LOOP; otherwise the number itself is shown,
            // e.g. 3 shows as 3.
            string playCnt = 0 >= _sprite.PlayCount ? "LOOP" : string.Empty + _sprite.PlayCount;

            _label.text = "NAME:" + _target.name + ",IDX:" + _idx + ",ANIM:" + _anim + ",PLAYCNT:" + playCnt + ",STATUS:" + stat;

        }

	}
}
