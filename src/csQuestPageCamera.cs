using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// 調査ページのカメラ.
/// </summary>
public class csQuestPageCamera : MonoBehaviour
{
	// アニメーションコントローラー.
	[SerializeField]
	private csAnimationController animationController = null;

	// カメラインプット.
	[SerializeField]
	private csQuestPageCameraInput cameraInput = null;

	/// <summary>
	/// 追従ターゲット.
	/// </summary>
	public Transform followTarget = null;
	/// <summary>
	/// 追従速度.
	/// </summary>
	public float followSpeed = 1;

	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
    {
        // Ending the opening animation hands control back to the drag input via SetFollowInput.
        this.animationController.OnBegin = this.OnBegin;
        this.animationController.OnFinished = this.OnFinished;
    }
	/// <summary>
	/// 毎フレーム実行される.
	/// </summary>
	private void Update()
    {
        if (this.followTarget == null)
        {
            return;
        }

        // Fraction of the gap closed each frame; at speed 2 and 60 fps about 3.3% per frame, so
        // motion slows near the target.
        var lerpValue = this.followSpeed * Time.deltaTime;
        gameObject.transform.position = Vector3.Lerp(
            gameObject.transform.position,
            this.followTarget.position,
            lerpValue);
    }
	/// <summary>
	/// ページ内の調査アイテム一覧をセットする.
	/// </summary>
	public void SetPageItems(List<csQuestPageItem> pageItems)
    {
        // アイテムの最小、最大を求める
        if (pageItems.Count == 0)
        {
            this.cameraInput.SetRect(new Rect());
            return;
        }
        var minX = pageItems.Min((item) => item.transform.localPosition.x);
        // Bounds are the item positions themselves; an empty list gets an empty rect above.
        var maxX = pageItems.Max((item) => item.transform.localPosition.x);
        var minY = pageItems.Min((item) => item.transform.localPosition.y);
        var maxY = pageItems.Max((item) => item.transform.localPosition.y);

        // 移動矩形を設定
        var moveRect = new Rect(minX, minY, maxX - minX, maxY - minY);
        this.cameraInput.SetRect(moveRect);
    }
	/// <summary>
	/// カメラの入力を停止する.
	/// </summary>
	public void PauseFollowInput()
    {
        this.cameraInput.isInputEnabled = false;
        // Clearing the target stops Update moving the camera.
        this.followTarget = null;
    }
	/// <summary>
	/// カメラの入力を有効にする.
	/// </summary>
	public void SetFollowInput()
    {
        // The camera follows the input object at speed 25, so drags move the input and the camera
        // trails it closely.
        this.followTarget = this.cameraInput.gameObject.transform;
        this.followSpeed = 25f;
        this.cameraInput.isInputEnabled = true;
    }
	/// <summary>
	/// カメラの開く際のアニメーションを再生する.
	/// </summary>
	public void PlayOpeningAnimation()
    {
        // Following stops and the input returns to the origin so the opening animation starts from
        // a known place.
        followTarget = null;
        this.cameraInput.Reset();
        var anim = GetComponent<Animation>();
        anim.Play();
    }
	/// <summary>
	/// アニメーションを停止する.
	/// </summary>
	public void StopAnimation()
    {
        this.followTarget = null;

        var anim = GetComponent<Animation>();
        anim.Stop();
    }
	/// <summary>
	/// アニメーション開始時に呼ばれるコールバック.
	/// </summary>
	public void OnBegin()
    {
    }
	/// <summary>
	/// アニメーション終了時に呼ばれるコールバック.
	/// </summary>
	public void OnFinished()
    {
        this.SetFollowInput();
    }
}
