/*
 * One file cell of the story map, showing a file number, a thumbnail and lock and new badges,
 * scaled by its horizontal distance from the center. getItem loads the prefab under a parent and
 * stores the file data. UpdateView resets the position, sets default visuals with a grey thumbnail
 * and the lock shown, then either sets the Animator JustReleased flag to play the release
 * animation or applies the real status at once. The release animation's start and end handlers
 * hide the badges, apply the status and notify their callbacks. They also store a per-stage flag
 * so the release plays only once.
 */
using System;
using UnityEngine;
using DG.Tweening;


public class csSumatoriMapFileCell : MonoBehaviour
{
    public delegate void ItemSelect(csSumatoriMapFileCell cell);
    public event ItemSelect evItemSelect;

    private const float MAXSCALE = 1f;
    private const float MINSCALE = 0.8f;
    private const float SCALETHRESHOLDDISTANCE_MIN = 1f;
    private const float SCALETHRESHOLDDISTANCE_MAX = 2f;
    /// <summary>
    /// Just under 0.2, the gap between MAXSCALE and MINSCALE; at distance 2 and beyond the scale is
    /// set to MINSCALE exactly.
    /// </summary>
    private const float MAXADDSCALE = 0.19999999f;
    /// <summary>
    /// Equals 1, the width between the two distance thresholds.
    /// </summary>
    private const float DISTANCESPAN = SCALETHRESHOLDDISTANCE_MIN;

    public Action<csSumatoriMapFileCell> StartReleaseAnimCallback;
    public Action<csSumatoriMapFileCell> CompleteReleaseAnimCallback;

    [SerializeField]
    private UISprite _newSprite;

    [SerializeField]
    private UISprite _lockSprite;

    [SerializeField]
    private UITexture _fileNoTexture;

    [SerializeField]
    private UITexture _fileThumbnailTexture;

    [SerializeField]
    private Shader _greyShader;

    // Data Memberd

    SumatoriFileData currentFileData;


    int fileindex;

    Tween currentAnim;

    /// <summary>
    /// Set by SaveInitialPosition and restored by Reset; if it is never saved it is zero.
    /// </summary>
    Vector3 previousPosition;

    //  コールバック Del
    void OnDestroy()
    {
        // Drops all subscribers so a destroyed cell no longer holds them.
        evItemSelect = null;
    }

    #region On events

    public void OnItemSelect()
    {
        if (evItemSelect != null)
            evItemSelect(this);
    }

    public void OnStartReleaseAnim()
    {
        _lockSprite.gameObject.SetActive(false);
        _newSprite.gameObject.SetActive(false);

        if (StartReleaseAnimCallback != null)
        {
            StartReleaseAnimCallback(this);
        }
    }

    public void OnCompletedReleaseAnim()
    {
        Animator animController = gameObject.GetComponent<Animator>();
        animController.SetBool("JustReleased", false);
        UpdateStatus();

        // Stores "1" under a per-stage key. CheckIfJustReleased reads the same key, so the release
        // animation does not play again.
        string saveKey = csAssistFunc.EncriptString("kuserkeysumatorireleasedfile_" + currentFileData.SceStageId);
        Six.UserValuesManager.Instance.setValueSync(saveKey, "1", () =>
        {

        });

        if (CompleteReleaseAnimCallback != null)
        {
            CompleteReleaseAnimCallback(this);
        }
    }

    #endregion

    #region Public methods

    public static csSumatoriMapFileCell getItem(GameObject parent, SumatoriFileData fileData)
    {
        csSumatoriMapFileCell prefab = csAssistFunc.LoadTargetProjectPrefab<csSumatoriMapFileCell>(parent, "StoryMap", "SumatoriMapFileCell");
        string cellType = "SumatoriMapFileCell";
        prefab.name = cellType;

        prefab.currentFileData = fileData;

        return prefab;
    }

    public SumatoriFileData GetFileData()
    {
        return currentFileData;
    }

    public void SaveInitialPosition()
    {
        previousPosition = transform.localPosition;
    }

    //  リリース状態の確認
    public bool CheckIfJustReleased()
    {
        string saveKey = csAssistFunc.EncriptString("kuserkeysumatorireleasedfile_" + currentFileData.SceStageId);
        string value = Six.UserValuesManager.Instance.getValue(saveKey);
        // True only for a file marked new with Y, not locked, and whose stored flag is not "1".
        return currentFileData.StrIsNew.Equals("Y") && !currentFileData.IsLock && (string.IsNullOrEmpty(value) || !value.Equals("1"));
    }

    //  ビュー表示 + リリース アニメーション
    public void UpdateView(bool isCentered = false)
    {
        Reset();

        // Defaults are set first, so a cell that plays the release animation starts out locked and
        // grey.
        SetInitialData();

        if (CheckIfJustReleased())
        {
            Animator animController = gameObject.GetComponent<Animator>();
            animController.SetBool("JustReleased", true);
        }
        else
        {
            UpdateStatus();
        }
    }
    #endregion
    #region Private methods
    // Datas + Resources
    private void SetInitialData()
    {
        // Normal Datas
        string fileNoOn = "home_select_" + currentFileData.fileNo;   //-- default = ON
        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + fileNoOn);
        _fileNoTexture.mainTexture = tex;

        string thumbnailName = "THUMB/" + currentFileData.Thumbnail + "_small";

        // Unpublished files load a variant: a Thumbnail of abc gives THUMB/abc_small_comingsoon.
        if (!currentFileData.IsPublic)
            thumbnailName += "_comingsoon";

        tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(thumbnailName);
        _fileThumbnailTexture.mainTexture = tex;
        _fileThumbnailTexture.shader = _greyShader;

        _lockSprite.gameObject.SetActive(true);
        _newSprite.gameObject.SetActive(false);
    }

    //  静的状態を見る
    private void UpdateStatus()
    {
        // Special Datas + Resources
        if (currentFileData.StrIsLock.Equals(C.ONE_STRING))
        {
            _fileThumbnailTexture.shader = _greyShader;
        }
        else
        {
            // コンテンツ可視化
            // 決められたグレーシェーダを使用するなら、_shader へそれを入れる
            _fileThumbnailTexture.shader = null;
        }

        // The lock badge needs the file to be both locked and public; the new badge needs it
        // unlocked and marked Y.
        _lockSprite.gameObject.SetActive(currentFileData.StrIsLock.Equals(C.ONE_STRING) && currentFileData.IsPublic);
        _newSprite.gameObject.SetActive(!currentFileData.StrIsLock.Equals(C.ONE_STRING) && currentFileData.StrIsNew.Equals("Y"));
    }

    private void Reset()
    {
        if (currentAnim != null)
        {
            currentAnim.Kill(false);
            currentAnim = null;
        }

        transform.localPosition = previousPosition;
    }

    #endregion
    #region Update

    private void Update()
    {
        Transform t = gameObject.GetComponent<Transform>();
        // Uses world x, so a cell at x 0 is full size and shrinks as it moves to either side.
        float distance = Math.Abs(t.position.x);
        float newScale;
        if (distance <= SCALETHRESHOLDDISTANCE_MIN)
        {
            //--
            //	小さくなる閾値より小さいので、最大の大きさ
            //--
            newScale = MAXSCALE;
        }
        else if (distance >= SCALETHRESHOLDDISTANCE_MAX)
        {
            //--
            //	大きくなる閾値より大きいので最小の大きさ
            //--
            newScale = MINSCALE;
        }
        else
        {
            //--
            //	閾値と閾値の間なので、実距離を計算
            //--
            float distanceInRange = distance - SCALETHRESHOLDDISTANCE_MIN;
            //--
            //	25.. 実距離が閾値の距離間(= 1)に対して何割になるか出す
            //--
            float percentageOfRealDistance = distanceInRange / DISTANCESPAN;
            //--
            //	26.. 計算した割合から、閾値の距離間(0.2)に掛ける
            //--
            float newParameter = MAXADDSCALE * percentageOfRealDistance;

            // Between the thresholds the scale falls linearly. A distance of 1.5 is 0.5 of the
            // span, which takes about 0.1 off and gives a scale of 0.9.
            newScale = MAXSCALE - newParameter;
        }
        Vector3 newVector = t.localScale;
        newVector.x = newScale;
        newVector.y = newScale;
        // Only x and y change; z keeps its value.
        t.localScale = newVector;
    }
    #endregion
}
