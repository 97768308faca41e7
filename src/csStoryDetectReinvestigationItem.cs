/*
 * Displays one card in the reinvestigation list. The card greys itself when it is away from the
 * horizontal centre of the scroll view's parent, and accepts taps only while centred. Start loads
 * the thumbnail named by setData. Update starts a tween between grey levels 0.5 and 1.0 whenever
 * the centred state flips, and evUpdateAlpha applies each tweened value.
 */
using UnityEngine;

public class csStoryDetectReinvestigationItem : MonoBehaviour
{
    public delegate void TouchItem();

    private UIScrollView _scrollView;
    private Transform _scrollParent;
    [SerializeField]
    private UITexture _texCard;

    private string _strFilename = null;
    public event TouchItem evTouchItem;

    /// <summary>
    /// Starts true, so the first Update that finds the card off centre triggers the dimming tween.
    /// </summary>
    private bool _isCenter = true;

    private void Start()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(transform);
        _scrollView = sv;

        _scrollParent = _scrollView.transform.parent;

        if (_strFilename != null)
        {
            _texCard.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _strFilename);
        }
    }

    private void Update()
    {
        float dist;
        // Measures the distance along x in world units. Anything more than 1 unit away counts as
        // off centre; for example, -3 becomes 3 and dims the card.
        dist = _scrollParent.position.x - this.transform.position.x;

        if (dist < 0)
        {
            dist = dist * -1;
        }

        if (1 < dist)
        {
            if (_isCenter)
            {
                // Stopping the running tween first keeps a dimming tween and a brightening tween
                // from writing the colour at the same time.
                iTween.Stop(gameObject);
                iTweenManager.PlayWithHashTable(_texCard.color.r, 0.5f, 0.15f, 0.0f, "evUpdateAlpha", "linear", gameObject);
                _isCenter = false;
            }
        }
        else
        {
            if (!_isCenter)
            {
                iTween.Stop(gameObject);
                iTweenManager.PlayWithHashTable(_texCard.color.r, 1.0f, 0.15f, 0.0f, "evUpdateAlpha", "linear", gameObject);
                _isCenter = true;
            }
        }
    }
    private void evUpdateAlpha(float val)
    {
        // Uses the same value for red, green and blue, and Color's three-argument constructor
        // leaves alpha at 1, so the card darkens rather than fades.
        _texCard.color = new Color(val, val, val);
    }

    public void setData(string fileName)
    {
        _strFilename = fileName;
    }

    public void OnTouchItem()
    {
        if (!_isCenter)
        {
            return;
        }
        if (evTouchItem != null)
        {
            evTouchItem();
        }
    }
}
