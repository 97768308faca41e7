/*
 * Row of the notice list showing a title, registration date, a New badge and an item icon. Init
 * stores the notice, and UpdateView draws it on Start and on each RefreshView. UpdateView limits
 * the title width and then places the icon just right of the title. Clicking forwards the stored
 * notice through evTouchItem.
 */
using UnityEngine;
using System;

public class csNoticeListItem : csThiefListItemBase
{
    private const int X_DIMENSION_TITLE_LABEL = 650;
    private const int Y_DIMENSION_TITLE_LABEL = 26;
    private const int TITLE_LENGTH_LIMIT = 25;

    [SerializeField]
    private float padding = 10;

    [SerializeField]
    private UISprite _spriteNew;

    [SerializeField]
    private UISprite _spriteIcon;

    [SerializeField]
    private UILabel _labelTitle;

    [SerializeField]
    private UILabel _labelDate;

    public delegate void TouchItem(csNoticeInfo data);
    public event TouchItem evTouchItem;

    private csNoticeInfo _data;
    /// <summary>
    /// Read by csNoticeList to find and update rows after server responses.
    /// </summary>
    public csNoticeInfo NoticeInfoData { get { return _data; } }

    public static csNoticeListItem createInstanceFromPrefab()
    {
        csNoticeListItem item = csAssistFunc.LoadTargetProjectPrefab<csNoticeListItem>(C.MAINROOT(), "Notice", "NoticeListItem");

        return item;
    }

	void Start()
    {
        // Init must be called before this first frame, otherwise the null check in UpdateView
        // leaves the row blank.
        UpdateView(_data);
	}

    public void Init(csNoticeInfo data)
    {
        _data = data;
    }

    public void RefreshView()
    {
        UpdateView(_data);
    }

    /// <summary>
    /// Registration dates must match this pattern exactly, or ParseExact throws a FormatException.
    /// </summary>
    private static string kDATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

    private void UpdateView(csNoticeInfo noticeInfo)
    {
        if (noticeInfo != null)
        {
            // Badge rule matches the unread count in csNoticeList.
            _spriteNew.gameObject.SetActive(!noticeInfo.IsReceived && (!string.IsNullOrEmpty(noticeInfo.ItemId) || noticeInfo.NoticeType == csNoticeInfo.NoticeTypes.X));
            _spriteIcon.gameObject.SetActive(!string.IsNullOrEmpty(noticeInfo.ItemId));
            
            // Set Text
            _labelTitle.text = noticeInfo.Title;
            var size = _labelTitle.drawingDimensions;
            
            // size.z is the right edge of the drawn text. Titles past 650 units are fixed to 650
            // by 26 and shrunk to fit. Shorter ones keep their natural width.
            if (size.z > X_DIMENSION_TITLE_LABEL)
            {
                _labelTitle.SetDimensions(X_DIMENSION_TITLE_LABEL, Y_DIMENSION_TITLE_LABEL); 
                _labelTitle.overflowMethod = UILabel.Overflow.ShrinkContent;

            }
            else
            {
                _labelTitle.overflowMethod = UILabel.Overflow.ResizeFreely;
            }
            Vector3 pos = _labelTitle.transform.localPosition;
            Bounds lbBounds = NGUIMath.CalculateRelativeWidgetBounds(_labelTitle.transform);
            Bounds sr = NGUIMath.CalculateRelativeWidgetBounds(_spriteIcon.transform);
            // Example: title at x 0 and 300 wide (extents 150), icon 40 wide (extents 20), padding
            // 10: 0 + 300 + 20 + 20 places the icon at x 340.
            pos.x = pos.x + ((lbBounds.extents.x * 2f) + sr.extents.x + (padding * 2f));
            _spriteIcon.transform.localPosition = new Vector3(pos.x, _spriteIcon.transform.localPosition.y, _spriteIcon.transform.localPosition.z);
            DateTime parseDt = DateTime.ParseExact(noticeInfo.RegistDate, kDATE_FORMAT, null);            
            // Shown as year.month.day, without the time.
            _labelDate.text = parseDt.ToString("yyyy.MM.dd");
        }
    }

    private void OnClick()
    {
        if (evTouchItem != null)
            evTouchItem(_data);
    }
}
