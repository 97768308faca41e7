/*
 * Shows one row of the scene list for a resource key: the scene index, the content on one line,
 * the small id, and the sprite position for that key. Init must be called before Start fills the
 * labels. A click passes the scene back through evTouchItem.
 */
using UnityEngine;

public class csStoryResourceDetailItem : MonoBehaviour
{
    public delegate void TouchItem(SceneData data);

    [SerializeField]
    private UILabel _labelIdx;
    [SerializeField]
    private UILabel _labelContent;
    [SerializeField]
    private UILabel _labelSmallId;
    [SerializeField]
    private UILabel _labelPos;

    private SceneData _sceneData;
    private string _key;

    public event TouchItem evTouchItem;
    // Use this for initialization
    private void Start()
    {
        if (_sceneData != null)
        {
            _labelIdx.text = "idx\n" + _sceneData.idx;
            // Newlines become spaces, so the content stays on one label line.
            _labelContent.text = _sceneData.content.Replace('\n', ' ');
            _labelSmallId.text = _sceneData.small_id;
            // The position label stays empty when the scene has no sprite data for this key.
            _labelPos.text = string.Empty;
            SceneData.SpriteData data = _sceneData.GetSpriteData(_key);
            if (data != null)
            {
                _labelPos.text = "pos:" + data.position;
            }
        }
    }

    public void Init(string key, SceneData data)
    {
        _key = key;
        _sceneData = data;
    }

    private void OnClick()
    {
        if (evTouchItem != null && _sceneData != null)
        {
            evTouchItem(_sceneData);
        }
    }
}
