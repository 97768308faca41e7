using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 배너매니저
/// </summary>
public class csBannerManager : MonoBehaviour
{
	[SerializeField]
	private UITexture[]	_texs = null;
	
	private bool		_isShowing = false;
	private int			_showTexIndex = 0;
	private int			_showListIndex = 0;
	private float		_changeIntaval = 3.0f;
	
	/// <summary>
	/// Re-enabling resumes rotation, because StopAllCoroutines-style stopping on disable would
	/// otherwise leave no changeDelay pending.
	/// </summary>
	void OnEnable()
	{
		if(_isShowing == true)
		{
			setRandombanner();
		}
	}
	
	public void showBanner()
	{
		csGameManager gameManager = C.GM();
		if(gameManager.StrMgr == null || gameManager.StrMgr.KeyItems == null)
		{
			return;
		}
		
		// The interval comes from the string config as seconds; when missing it stays at 3 s.
		if(string.IsNullOrEmpty(gameManager.StrMgr.KeyItems.getString("top_banner_intarval")) == false)
		{
			_changeIntaval = gameManager.StrMgr.KeyItems.getString("top_banner_intarval").ToFloat();
		}
		
		var lstBannerInfo = gameManager.StrMgr.Banner.getList();
		if(lstBannerInfo.Count == 0)
		{
			return;
		}
		
		setRandombanner();
		// Set after the first banner is shown so OnEnable only restarts rotation once showing has
		// begun.
		_isShowing = true;
	}
	
	public void hideBanner()
	{
		_isShowing = false;
	}
	
	/// <summary>
	/// 무작위로 배너 선택하여 이미지 보여주기
	/// </summary>
	private void setRandombanner()
	{
		csGameManager gameManager = C.GM();
		List<csBannerInfo> lstBannerInfo = gameManager.StrMgr.Banner.getList();
		
		bool isShowDelay = false;
		if(lstBannerInfo.Count == 0)
		{   //배너 이미지가 하나도 없을 때
			foreach(var tex in _texs)
			{
				tex.alpha = 0.0f;
				tex.mainTexture = null;
			}
		}
		else if(_texs[0].mainTexture == null && _texs[1].mainTexture == null)
		{   //처음 나타나는 경우
			if(lstBannerInfo.Count == 1)
			{   //배너 이미지가 하나만 있을 때
				_showTexIndex = 0;
				_showListIndex = 0;
				
				setTextureWithAnimation(_texs[_showTexIndex], lstBannerInfo[0].ImageName);
				// With one banner the second texture is hidden and no rotation coroutine starts.
				_texs[1].gameObject.SetActive(false);
			}
			else
			{   //어두운 배경에 1번째 이미지 표시하고 배경을 밝게 
				_showTexIndex = 0;
				
				int randomIndex = UnityEngine.Random.Range(0, lstBannerInfo.Count);
				int nextIndex;
				// Draws again until the index differs from the last shown one; this terminates
				// only because the list has at least two entries here.
				while(true)
				{   //보여줄 배너 이미지 결정하기
					nextIndex = UnityEngine.Random.Range(0, lstBannerInfo.Count);
					randomIndex = nextIndex;
					if(nextIndex != _showListIndex)
					{	//이전에 표시한 배너 이미지가 다를 경우
						break;
					}
				}
				_showListIndex = randomIndex;
				
				setTextureWithAnimation(_texs[_showTexIndex], lstBannerInfo[_showListIndex].ImageName);
				
				isShowDelay = true;
			}
		}
		else
		{   //이전에 보여준 이미지가 있을 때
			// With exactly one banner already shown, nothing changes and no further delay is
			// scheduled.
			if(lstBannerInfo.Count > 1)
			{   //텍스처가 2장이상 있을 경우
				// The two textures alternate: the visible one fades out while the other fades in
				// the new banner, giving a cross-fade.
				if(_showTexIndex == 0)
				{   //현재 내용을 표시 중인 판넬의 이미지 내리기
					setHideWithAnimation(_texs[_showTexIndex]);
					
					_showTexIndex = 1;
					
					int randomIndex = UnityEngine.Random.Range(0, lstBannerInfo.Count);
					int nextIndex;
					while(true)
					{   //보여줄 배너 이미지 결정하기
						nextIndex = UnityEngine.Random.Range(0, lstBannerInfo.Count);
						randomIndex = nextIndex;
						if(nextIndex != _showListIndex)
						{	//이전에 표시한 배너 이미지가 다를 경우
							break;
						}
					}
					_showListIndex = randomIndex;
					
					setTextureWithAnimation(_texs[_showTexIndex], lstBannerInfo[_showListIndex].ImageName);
				}
				else
				{   //현재 내용을 표시 중인 판넬의 이미지 내리기
					setHideWithAnimation(_texs[_showTexIndex]);
					
					_showTexIndex = 0;
					
					int randomIndex = UnityEngine.Random.Range(0, lstBannerInfo.Count);
					int nextIndex;
					while(true)
					{   //보여줄 배너 이미지 결정하기
						nextIndex = UnityEngine.Random.Range(0, lstBannerInfo.Count);
						randomIndex = nextIndex;
						if(nextIndex != _showListIndex)
						{	//이전에 표시한 배너 이미지가 다를 경우
							break;
						}
					}
					_showListIndex = randomIndex;
					
					setTextureWithAnimation(_texs[_showTexIndex], lstBannerInfo[_showListIndex].ImageName);
				}
				
				isShowDelay = true;
				
			}
		}
		
		// Stopping first ensures only one changeDelay is pending, even when called from OnEnable
		// and a running delay at once.
		StopAllCoroutines();
		if(isShowDelay == true)
		{   //배너 정보가 2개 이상인 경우 지연 코루틴을 실행
			StartCoroutine(changeDelay());
		}
	}
	
	private void setTextureWithAnimation(UITexture tex, string imgPath)
	{
		// Stops any running fade on this texture so a new fade does not fight an old one.
		iTween.Stop (tex.gameObject);
		tex.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + imgPath);
		tex.MakePixelPerfect();
		iTweenManager.PlayWithHashTable("alpha", 0.0f, 1.0f, 0.15f, "updateAlpha", iTween.EaseType.linear.ToString(), tex.gameObject);
	}
	
	private void setHideWithAnimation(UITexture tex)
	{
		iTween.Stop (tex.gameObject);
		iTweenManager.PlayWithHashTable("alpha", 1.0f, 0.0f, 0.15f, "updateAlpha", iTween.EaseType.linear.ToString(), tex.gameObject);
	}
	
	/// <summary>
	/// 다음 배너표시까지의 시간차
	/// </summary>
	private IEnumerator changeDelay()
	{
		yield return new WaitForSeconds(_changeIntaval);
		
		// Each delay picks the next banner, which starts the next delay, so rotation keeps going
		// until stopped.
		setRandombanner();
	}
	
	/// <summary>
	/// 1번째 배너가 표시 중일 경우 클릭 이벤트 처리
	/// </summary>
	public void OnTouch01()
	{
		// Both textures take touches; only the one currently showing opens its banner.
		if(_showTexIndex == 0)
		{
			openBanner ();
		}
	}
	
	/// <summary>
	/// 2번째 배너가 표시 중인 경우 클릭 이벤트 처리
	/// </summary>
	public void OnTouch02()
	{
		if(_showTexIndex == 1)
		{
			openBanner ();
		}
	}
	
	private void openBanner()
	{
		csGameManager gameMGR = C.GM();
		List<csBannerInfo> lstBannerInfo = gameMGR.StrMgr.Banner.getList();
		
		// Guards against the banner list having shrunk since the index was chosen.
		if(_showListIndex < lstBannerInfo.Count)
		{
			openBanner(lstBannerInfo[_showListIndex].BannerType, lstBannerInfo[_showListIndex].Content);
		}
	}
	
	/// <summary>
	/// String config에서 다운로드 받은 배너 정보를 받아서 표시할 팝업이나 외부 링크를 표시
	/// </summary>
	private void openBanner(csBannerInfo.Type type, string content)
	{
		switch(type)
		{
		case csBannerInfo.Type.Link:
			if(string.IsNullOrEmpty(content) == false)
			{
				Application.OpenURL(content);
			}
			break;
		// Category banners ignore content and always open the category popup.
		case csBannerInfo.Type.Category:
			csCategoryPopup.createInstanceFromPrefab ();
			break;
		}
	}
}
