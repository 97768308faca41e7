/*
 * Shows a row for one loaded resource, built from a ResourceListItemData that holds either an
 * animation or a texture. Start displays whichever one is present, hides the other display, and
 * fills the number, key, size and folder labels. A click hands the data back through evTouchItem.
 * One of two public Init overloads fills the data object, and it is read-only afterwards.
 */
using UnityEngine;

public class csStoryResourceListItem : MonoBehaviour
{
    /// <summary>
    /// Holds display data for one resource. Each public Init overload sets exactly one of Anim and
    /// Tex, and leaves the other null.
    /// </summary>
    public class ResourceListItemData
    {
        private string _no;
        private string _key;
        private string _name;
        private string _size;
        private string _dirName;
        private SsAnimation _anim;
        private Texture _tex;

        public string No
        {
            get { return _no; }
        }

        public string Key
        {
            get { return _key; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Size
        {
            get { return _size; }
        }

        public string DirName
        {
            get { return _dirName; }
        }

        public SsAnimation Anim
        {
            get { return _anim; }
        }

        public Texture Tex
        {
            get { return _tex; }
        }

        /// <summary>
        /// Is the shared setter that both public overloads call. The number is stored as text for
        /// the label.
        /// </summary>
        private void Init(int no, string key, string name, string size, string dirName, SsAnimation anim, Texture tex)
        {
            _no = no.ToString();
            _key = key;
            _name = name;
            _size = size;
            _dirName = dirName;
            _anim = anim;
            _tex = tex;
        }

        public void Init(int no, string key, SsAnimation anim)
        {
            // The animation must not be null, because its name is read. Animation rows get no size
            // or folder text.
            string name = anim.name;
            string size = string.Empty;
            string dirName = string.Empty;
            Init(no, key, name, size, dirName, anim, null);
        }

        public void Init(int no, string key, Texture tex)
        {
            string name = tex.name;
            // Textures report their pixel size; for example, a 512 by 256 texture gives "w,h :
            // 512, 256".
            string size = "w,h : " + tex.width + ", " + tex.height;
            string dirName = string.Empty;
            Init(no, key, name, size, dirName, null, tex);
        }
    }

    public delegate void TouchItem(ResourceListItemData data);

    [SerializeField]
    private UILabel _labelNo;
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UILabel _labelSize;
    [SerializeField]
    private UILabel _labelDirName;
    [SerializeField]
    private SsSprite _sprite;
    [SerializeField]
    private UITexture _texture;

    private ResourceListItemData _data;

    public event TouchItem evTouchItem;

    // Use this for initialization
    private void Start()
    {
        if (_data != null)
        {
            if (_data.Anim != null)
            {
                UIUnityRenderer ud = _sprite.GetComponent<UIUnityRenderer>();

                _sprite.Animation = _data.Anim;

                if (ud != null)
                {
                    ud.resetDrawCall();
                }
            }
            else
            {
                // With no animation, the sprite object is hidden, so only the texture shows.
                _sprite.gameObject.SetActive(false);
            }

            if (_data.Tex != null)
            {
                _texture.mainTexture = _data.Tex;
                // The width follows the texture's aspect ratio at the widget's fixed height. For
                // example, a height of 100 with a 512 by 256 texture gives a width of 200, and the
                // int cast truncates any fraction.
                _texture.width = (int)(_texture.height * ((float)_data.Tex.width / (float)_data.Tex.height));
            }
            else
            {
                _texture.gameObject.SetActive(false);
            }

            _labelNo.text = _data.No;
            // The key is shown because it is the value the list uses to find scenes when this row
            // is tapped.
            _labelTitle.text = "key:" + _data.Key;
            _labelSize.text = _data.Size;
            _labelDirName.text = _data.DirName;
        }
    }

    public void Init(ResourceListItemData data)
    {
        _data = data;
    }

    private void OnClick()
    {
        if (evTouchItem != null && _data != null)
        {
            evTouchItem(_data);
        }
    }
}
