/*
 * Shows a title page over loading. show() loads the prefab under the object tagged Loading and
 * stores the title, which Start copies into the label while it starts the loading animation with
 * its image hidden. Each frame, Update stops the loading animation and moves the page under
 * MainRoot while a csPopup exists, then restores it once the popup is gone. Taps are ignored until
 * showTapNextImage enables them. The next tap then starts hide(), which stops loading, calls the
 * stored callback, fades the panel out, shows the loading image again and destroys the page.
 */
using UnityEngine;

public class csLoadStoryThiefTitleLoadingPage : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelTitle;

	/// <summary>
	/// Set by show() before Start runs; null or empty keeps the label text the prefab already has.
	/// </summary>
	private string _strTitle;

	// クリック表示フラグ
	private bool _isEnableNextTouch;
	
	[SerializeField]
	private csColorUpdater _colorTapImage;

	// ローディング表示フラグ
	private bool _isShowLoading;

	// 終了処理中フラグ
	private bool _isHiding;

    public delegate void TapNext();
    private event csLoadStoryThiefTitleLoadingPage.TapNext _evTapNext;

	static public csLoadStoryThiefTitleLoadingPage show(string title)
	{
		// プレハブ呼び出し
		csLoadStoryThiefTitleLoadingPage page = csAssistFunc.LoadTargetProjectPrefab<csLoadStoryThiefTitleLoadingPage>(GameObject.FindGameObjectWithTag("Loading"), "LoadStory", "LoadStoryThiefTitleLoadingPage");
		if (page != null)
		{
			page._strTitle = title;
		}
		return page;
	}

	// Use this for initialization
	private void Start () 
	{
	    C.GM().DrawLoadingShowImage(false);
        C.GM().DrawLoading();
        _isShowLoading = true;

	    if (!string.IsNullOrEmpty(_strTitle))
		{
            _labelTitle.text = _strTitle;
		}

        _colorTapImage.a = 0.0f;
    }
	
	// Update is called once per frame
	private void Update ()
	{
        // ポップアップがある時は消しておく
        csPopup popup  = FindObjectOfType<csPopup>();
	    // Once _isHiding is set, neither branch runs, so hide() alone controls the loading
	    // animation from then on.
	    if (!_isHiding && popup != null && _isShowLoading == true)
	    {
            // ロード画像停止
            C.GM().StopLoading();
            _isShowLoading = false;
            changeLayer(false);
	    }
	    else if (!_isHiding && popup == null && _isShowLoading == false)
	    {
            C.GM().DrawLoading();
            _isShowLoading = true;
            changeLayer(true);
	    }

		// Every left click or touch goes to OnTapNext, which returns at once unless taps are
		// enabled.
		if (Input.GetMouseButtonDown(0))
		{
			OnTapNext();
		}
	}

    /// <summary>
    /// layer変更
    /// </summary>
    private void changeLayer(bool loadingLayer)
    {
        GameObject targetObj = loadingLayer ?
            GameObject.FindWithTag("Loading") :
            GameObject.FindWithTag("MainRoot");

        // GetComponentsInChildren includes this object's own Transform, so the root gets the new
        // layer too before it is moved under the target.
        Transform[] listChildObj = base.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform childObj in listChildObj)
        {
            childObj.gameObject.layer = targetObj.layer;
        }

        base.gameObject.transform.parent = targetObj.transform;
    }

	private System.Collections.IEnumerator animationTapImage()
	{
        // ２進捗続けると描画されない事が多い為、描画がされる様にWaitしている
        yield return null;

		// The loop ends when OnTapNext clears the flag, so the blinking stops at the same time
		// hide() starts.
		while (_isEnableNextTouch)
		{
            // Alpha rises from 0 to 0.99 every half second and then drops back to 0; at Time.time
            // 1.25, 250 % 100 = 50, which gives an alpha of 0.5.
            int ctr = ((int)(Time.time * 200)) % 100;
            float alpha = ctr / 100.0f;

            _colorTapImage.a = alpha;
            yield return null;
		}
	}

    /// <summary>
    /// Input.GetMouseButtonDown(0)した時に呼ぶこと
    /// </summary>
    public void showTapNextImage(csLoadStoryThiefTitleLoadingPage.TapNext ev)
    {
        _isEnableNextTouch = true;
        StartCoroutine(animationTapImage());

        // The callback is stored for hide() to call after the tap; calling this again replaces it.
        _evTapNext = ev;
    }


    /// <summary>
    /// Input.GetMouseButtonDown(0)した時に呼ぶこと
    /// </summary>
    public void showTapNextImage()
    {
        // Enables taps and uses one at once, so hide() starts without input and calls whatever
        // callback was stored before.
        _isEnableNextTouch = true;

        OnTapNext();
    }

    public void OnTapNext()
    {
        if (_isEnableNextTouch == false)
        {
            return;
        }

        // The flag is cleared before hide() starts, so repeated taps start hide() only once.
        _isEnableNextTouch = false;

        StartCoroutine(hide());
    }

    private System.Collections.IEnumerator hide()
    {
        // 早すぎるとClickEventのカーソル移動処理が呼ばれる
        yield return new WaitForSeconds(0.15f);

        // ロード画像停止
        _isHiding = true;
        // The loading animation is stopped only if Update left it running, so it is never stopped
        // twice.
        if (_isShowLoading)
        {
            C.GM().StopLoading();
            _isShowLoading = false;
        }

        // タップ後の処理を呼ぶ
        if (_evTapNext != null)
        {
            _evTapNext();
        }
        else
        {
            Debug.Log("SET TAP NEXT EVENT");
        }

        UIPanel panel = gameObject.GetComponent<UIPanel>();
        float alpha = 1.0f;
        // Alpha drops by deltaTime each frame, so the fade takes about one second whatever the
        // frame rate; at 60 fps each step is about 0.017.
        while (alpha > 0.0f)
        {
            // フェード
            alpha -= 1.0f * Time.deltaTime;
            panel.alpha = alpha;

            yield return null;
        }

        // The last step can leave alpha below zero, so it is set to exactly 0.
        panel.alpha = 0.0f;

        yield return null;


        // ロード画像戻す
        C.GM().DrawLoadingShowImage(true);

        Destroy(gameObject);
    }
}
