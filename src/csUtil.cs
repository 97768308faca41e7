using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// 
/// 이름	: 유틸
/// 한줄설명	: 자주쓰는 함수들을 모아놓은 클래스
/// 
/// </summary>
public class csUtil
{
	//벡터 설정 함수들
	#region [*벡터]
	
	private Vector2 v2_shakeOrigin = Vector2.zero; //흔들기 기본값
	private float f_particleTime = 0;	//파티클 시간(이거 3초 지나면 멈춤)
	private float f_shakeTime = 0;	//흔들기 시간(이거 1초 지나면 멈춤)
	private GameObject go_shake;	//흔들 오브젝트(게임오브젝트)
	private ParticleEmitter pem;	//파티클 이미티터

	#endregion
	
	//해상도
	#region [*해상도]

	private Vector2 v_defaultScreen = new Vector2(480, 800);

	#endregion

	//초기화, 게임이 끝난후 없애기 위해 변수 지우기 함수 -> 헤모 때문에 해놓음
	#region [*초기화]

	~csUtil()
	{
		go_shake = null;
		pem = null;
	}

	#endregion
	
	//업데이트
	#region [*업데이트]
	
	public void Update()
	{
		//파티클 재생중이면
		if(f_particleTime != 0)
		{
			// Playback stops three seconds after the last PlayParticle(true); a zero time means
			// nothing is playing, so the check is skipped.
			if(Time.time - f_particleTime > 3.0f)
			{
				f_particleTime = 0.0f;
				PlayParticle(pem, false);
			}
		}
		
		//흔들기
		if(f_shakeTime != 0)
		{
			// The object is put back to its origin before each new jitter, so the offsets never
			// add up and it stays within ±0.02 of the origin.
			go_shake.transform.position = new Vector3(v2_shakeOrigin.x, v2_shakeOrigin.y, go_shake.transform.position.z);	//초기화
			ShakeGUI(go_shake);

			//초기화
			if(Time.time - f_shakeTime > 1.0f)
			{
				// After one second the shake state is cleared, which lets the next ShakeGUI call
				// record a fresh origin and start time.
				f_shakeTime = 0.0f;
				go_shake.transform.position = new Vector3(v2_shakeOrigin.x, v2_shakeOrigin.y, go_shake.transform.position.z);
				v2_shakeOrigin = Vector2.zero;
			}
		}
	}
	
	//파티클(유니티에서 계속 재생되고 있음 -> 멈추도록 만들고 다시 재생시킴)
	public void UpdateParticle()
	{
		PlayParticle(pem, false);
	}
	
	#endregion

	//GUI 관련 함수들(위치, 화면변이, 색 등등)
	#region [*GUI]

	//GUI 이동(화면에 직접 픽셀단위로 이동(디바이스마다 크기가 달라서 맞춰서 변경))
	public Vector2 MoveGUI(GameObject go, Vector2 targetPos)
	{
		// Pixel position to a screen fraction: on a 480x800 screen, (240, 400) gives (0.5, 0.5).
		return new Vector2(targetPos.x/(float)Screen.width, 
			targetPos.y/(float)Screen.height);
	}
	
	//GUI 움직임 프레임단위로
	public Vector2 MoveFrameGUI(GameObject go, Vector2 targetPos)
	{
		//현재 좌표
		Vector2 v_curPos = new Vector2((float)Screen.width*go.transform.position.x, (float)Screen.height*go.transform.position.y);
		
		//실제 좌표
		return new Vector2(((targetPos.x-v_curPos.x)*Time.deltaTime)/(float)Screen.width, 
			((targetPos.y-v_curPos.y)*Time.deltaTime)/(float)Screen.height);
	}

	//Screen좌표(스크린 비율)를 실제좌표(디바이스 크기)로 변환
	public Vector2 ScreenToCoord(Vector2 screen)
	{
		return new Vector2((float)Screen.width*screen.x, (float)Screen.height*screen.y);
	}

	//실제좌표(디바이스 크기)를 Screen좌표(스크린 비율)로 변화
	public Vector2 CoordToScreen(Vector2 coord)
	{
		// A zero screen size would divide by zero, so the origin is returned in that case.
		if(Screen.width > 0 && Screen.height > 0)
			return new Vector2(coord.x/(float)Screen.width, coord.y/(float)Screen.height);
		else
			return new Vector2(0, 0);
	}
	
	//흔들기(흔들흔들)
	public void ShakeGUI(GameObject go)
	{
		// Only the first call of a shake records the origin and start time; later calls from
		// Update reuse them.
		if(f_shakeTime == 0)
		{
			f_shakeTime = Time.time;
			v2_shakeOrigin = new Vector2(go.transform.position.x, go.transform.position.y);
			go_shake = go;
		}

		// The position is in screen fractions, so ±0.02 moves the object by up to 2% of the screen
		// in each axis.
		go.transform.position = new Vector3(v2_shakeOrigin.x + Random.Range(-0.02f, 0.02f),
		                                    v2_shakeOrigin.y + Random.Range(-0.02f, 0.02f),
		                                    go.transform.position.z);
	}
	
	//텍스처(이미지) 바꾸기
	public void ChangeTexture(GameObject go, string path)
	{
		Texture2D T_texture = (Texture2D)Resources.Load(path, typeof(Texture2D));
		go.GetComponent<GUITexture>().texture = T_texture;
	}

	//파티클 스폰
	public void PlayParticle(ParticleEmitter pe, bool play)
	{
		if(play)
		{
			f_particleTime = Time.time;
			pe.emit = true;
			pem = pe;
		}
		else
		{
			pe.emit = false;
		}
	}
	
	//화면 전환(초기화면 잡고 있기)
	public bool FadeToBlack(GameObject go)
	{
		// Each frame darkens by a fifth of the frame time, so going from white to black takes
		// about five seconds.
		float fadeStep = Time.deltaTime*0.2f;	//페이드아웃 시간설정

		//색조정
		Color color;
		Color oldColor = go.GetComponent<GUITexture>().color;
		color = new Color(oldColor.r, go.GetComponent<GUITexture>().color.g, go.GetComponent<GUITexture>().color.b, go.GetComponent<GUITexture>().color.a);
		// A channel is only lowered while it is above the step, so it never goes below zero.
		if(color.r > fadeStep)
			color.r -= fadeStep;
		if(color.g > fadeStep)
			color.g -= fadeStep;
		if(color.b > fadeStep)
			color.b -= fadeStep;
		go.GetComponent<GUITexture>().color = new Color(color.r, color.g, color.b, color.a);

		//현재색이 기본값보다 작으면(그럼 화면 전환됨)
		if(color.r < fadeStep && color.g < fadeStep && color.b < fadeStep)
			return true;
		else
			return false;
	}
	
	//색 바꾸기
	public void FadeColor(GameObject go, Color color)
	{
		if(go != null)
			go.GetComponent<GUITexture>().color = new Color(color.r, color.g, color.b, color.a); 
	}
	
	//크기 조절(GUI)
	public void ChangeScale(GameObject go, float scale)
	{
		Rect r = go.GetComponent<GUITexture>().pixelInset;
		float num_W = r.width*scale;
		float num_H = go.GetComponent<GUITexture>().pixelInset.height*scale;
		// The inset is re-centred on the transform, so the image grows or shrinks around its
		// middle.
		go.GetComponent<GUITexture>().pixelInset = new Rect(-num_W*0.5f, -num_H*0.5f, num_W, num_H);
	}

	//해상도 가져오기	!!!!!!(설정안하면 0.666666667으로나옴)		
	public Vector2 GetResolusion()
	{
		Vector2 v_resolusion = Vector2.zero;
		// Ratio of the 480x800 base layout to the real screen; on 720x1200 this is (0.667, 0.667).
		v_resolusion = new Vector2(v_defaultScreen.x/(float)Screen.width, v_defaultScreen.y/(float)Screen.height);
		return v_resolusion;
	}
	
	//시작 GUI(화면 비율설정, 화면 위치 정렬)
	public void InitGUI(GameObject go, Vector2 scale, byte vtype, byte htype)
	{
		Rect r = go.GetComponent<GUITexture>().pixelInset;
		Vector2 v_size = new Vector2(r.width*scale.x, 
			go.GetComponent<GUITexture>().pixelInset.height*scale.y);	//비율에 따른 크기
		// By default the rect is centred on the transform position.
		Vector2 v_pos = new Vector2(-(v_size.x/2.0f), -(v_size.y/2.0f));	//기준점
		
		//위치(왼쪽 위가 기준점으로 바뀜)
		//위치(세로)
		switch(vtype)
		{
			//가운데
		case 0:
			break;
			//상단
		case 1:
			// vtype sets the x offset even though its labels say top and bottom: 1 puts the left
			// edge at the position, 2 puts the right edge there.
			v_pos.x = 0;
			break;
			//하단
		case 2:
			v_pos.x = -v_size.x;
			break;
		}
		//위치(가로)
		switch(htype)
		{
			//가운데
		case 0:
			break;
			//좌측
		case 1:
			// htype sets the y offset: 1 puts the bottom edge at the position, 2 puts the top edge
			// there.
			v_pos.y = 0;
			break;
			//우측
		case 2:
			v_pos.y = -v_size.y;
			break;
		}
		go.GetComponent<GUITexture>().pixelInset = new Rect(v_pos.x, v_pos.y, v_size.x, v_size.y);
	}
	#endregion
	
	//버튼
	#region [*버튼]

	//버튼 체크(GUITexture로만 가능)
	public bool BtnCheck(GameObject go, Vector3 mousePos)
	{
		//좌표 바꾸기
		Vector2 v_curPos = new Vector2((float)Screen.width*go.GetComponent<GUITexture>().transform.position.x, 
			(float)Screen.height*go.GetComponent<GUITexture>().transform.position.y);
		
		//위치 비교를 위해 Rect변경
		Rect r = go.GetComponent<GUITexture>().pixelInset;
		// The pixel inset is relative to the transform, so the transform position in pixels is
		// added to get the on-screen rect.
		Rect r_ = new Rect(r.x+v_curPos.x, 
			go.GetComponent<GUITexture>().pixelInset.y+v_curPos.y,
			go.GetComponent<GUITexture>().pixelInset.width,
			go.GetComponent<GUITexture>().pixelInset.height);
		
		//체크
		if(mousePos.x > r_.x &&
			mousePos.x < r_.x+r_.width &&
			mousePos.y > r_.y &&
			mousePos.y < r_.y+r_.height)
		{
			// The hovered button is tinted red; otherwise it is set to grey.
			go.GetComponent<GUITexture>().color = new Color(1.0f, 0.0f, 0.0f);

			if(Input.GetButtonDown("Fire1"))
				return true;
			else
				return false;
		}
		else
		{
			go.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f);
			return false;
		}
	}

	//RECT영역 안에 있는지 체크
	public bool CheckIn(Rect rt, Vector3 mousePt)
	{
		// rt uses GUI coordinates with y measured from the top, while the mouse y is measured from
		// the bottom, so the vertical edges are flipped against Screen.height.
		if(rt.x < mousePt.x && rt.x+rt.width > mousePt.x &&
			Screen.height - rt.y > mousePt.y && Screen.height-(rt.y+rt.height) < mousePt.y)
			return true;
		else
			return false;
	}

	#endregion

	//기타
	#region [*기타]
	
	//벡터 계산(힘의 방향 설정)
	public Vector2 GetMoveForce(Vector2 cur, Vector2 target)
	{
		//거리
		float num_x = target.x - cur.x;
		float num_y = target.y - cur.y;
		
		//거리의 크기
		float num_size = Mathf.Sqrt(num_x*num_x + num_y*num_y);
		
		//힘의 크기(정규화)
		return new Vector2(num_x/num_size, num_y/num_size);
	}
	
	//Stage OS 좌표로 변환(x 값이 들어갈때)
	public float STUDot(float point, float len)
	{
		return point + len;
	}

	//WGUI 좌표로 변환(x 값이 들어갈때 차이값을 리턴한다(200 -> 0.xxxxx))
	public float S2UPercent(float point, float len, int screen)
	{
		return (point + len) / (float)screen;
	}
	
	//원하는 값의 비율을 원본에서 계산해서 출력
	//원본이 0.5f인데 원하는게 0.75f면 1을 반환한다
	//가운데로 이동하면 원본은 0.5f가 되고 a2는 0.75f가 되므로
	//차이값은 0.25f가 된다
	//0.25f*시간은 에니메이션이 되고 계속 호출하면 원하는 값으로 이동한다
	public Vector2 transform(Vector2 source, Vector2 target, float percent)
	{
		// Returns an offset, not a position: source 0.5, target 0.75 and percent 1 give 0.25.
		return new Vector2(Mathf.Lerp(source.x, target.x, percent)-source.x, Mathf.Lerp(source.y, target.y, percent)-source.y);
	}
	
	//유니티4 에서는 전에 쓰던게 에러난다(TYPE를 강제로 변환시켜줌)
	public void SetParentObject(ref GameObject go, string parentName)
	{
		GameObject obj = GameObject.Find(parentName);
		go.transform.parent = obj.transform;
	}

	// 오브젝트의 레이어를 최상위 부모의 값으로 변경하고 자식 오브젝트에게 다시 함수호출 반복
	public void SetLayerRecursively( GameObject obj, int newLayer )
	{
		if ( null == obj )
		{
			return;
		}
		obj.layer = newLayer;
		
		foreach ( Transform child in obj.transform )
		{
			if ( null == child )
			{
				continue;
			}
			SetLayerRecursively( child.gameObject, newLayer );
		}
	}
	
	public GameObject CreateEmptyGUITexture()
	{
		GameObject oGUIObject = new GameObject();
		oGUIObject.AddComponent<GUITexture>();

		return oGUIObject;
	}

	#endregion
	
	//resources
	#region [*resource]
	
	//이미지
	public Texture2D CreateTexture(string texturePath)
	{
		return (Texture2D)Resources.Load(texturePath, typeof(Texture2D));
	}

	// 폰트
	public Font CreateFont(string fontPath)
	{
		return (Font)Resources.Load(fontPath, typeof(Font));
	}

	// 오디오
	public AudioClip CreateAudio(string audioPath)
	{
		return Resources.Load(audioPath, typeof(AudioClip)) as AudioClip;
	}	
	
	#endregion
	
	//text 출력
	#region [*text]
	
	//문자열 바꾸기
	public string ReplaceString(string str, string fromStr, string toStr)
	{
		return str.Replace(fromStr, toStr);
	}
	//OnGui에서 해야함 텍스트에 테두리 씌우기(기본값)
	public void DrawTextOutLine(Rect rt, string str)
	{
		DrawTextOutLine(rt, str, 2, Color.black, Color.white);
	}
	//OnGui에서 해야함 텍스트에 테두리 씌우기(직접 설정)
	public void DrawTextOutLine(Rect rt, string str, byte offset, Color bcol, Color fcol)
	{
		// The text is drawn four times, shifted right, up, left and down by offset in the border
		// colour, then once on top in the fill colour.
		GUI.color = bcol;
		GUI.Label(new Rect(rt.x+offset, rt.y, rt.width, rt.height), str);
		GUI.Label(new Rect(rt.x, rt.y-offset, rt.width, rt.height), str);
		GUI.Label(new Rect(rt.x-offset, rt.y, rt.width, rt.height), str);
		GUI.Label(new Rect(rt.x, rt.y+offset, rt.width, rt.height), str);
		GUI.color = fcol;
		GUI.Label(new Rect(rt.x, rt.y, rt.width, rt.height), str);
	}
	
	//OnGui에서 해야함 텍스트에 그림자 주기
	public void DrawTextShadow(Rect rt, string str)
	{
		GUI.color = Color.black;
		GUI.Label(new Rect(rt.x+2, rt.y+2, rt.width, rt.height), str);
		GUI.color = Color.white;
		GUI.Label(new Rect(rt.x, rt.y, rt.width, rt.height), str);
	}
	
	//컴마 찍기
	public string comma(int number)
	{
		return comma((double)number);
	}
	
	//컴마 찍기
	public string comma(double number)
	{
		// "n0" adds thousands separators with no decimals; 1234567 gives "1,234,567" in a culture
		// that uses commas.
		return string.Format("{0:n0}", number);
	}
	
	#endregion
	
	//image
	#region [*image]
	
	//흑백 만들기
	public Texture2D makeGrey(Texture2D origin)
	{
		Texture2D newTex = new Texture2D(origin.width, origin.height);
		
		for (int i = 0; i < origin.height; i++) {
			for (int j = 0; j < origin.width; j++) {
				Color pixelColor = origin.GetPixel(j, i);
				// Luminance weights for the red, green and blue channels; alpha is kept unchanged.
				float average = (pixelColor.r * 0.2126f) + (pixelColor.g * 0.7152f) + (pixelColor.b * 0.0722f);
				newTex.SetPixel (j, i, new Color(average, average, average, pixelColor.a));
			}
		}
		
		newTex.Apply();
		
		return newTex;
	}
	
	//키보드 마지막 키 땔때 감속시키는거(0.1미만이면 0, 그 이상이면 절반으로 감속)
	public float Deceleration(float input)
	{
		if(input < 0.1f)
			return 0;
		else
			return input*0.5f;
	}
	
	//이미지 잘라서 새로운 이미지 만들기
	public Texture2D CreateClipImage(Texture2D source, Vector2 size, Vector2 pos)
	{
		Texture2D clipImg = new Texture2D((int)size.x, (int)size.y);
		// GetPixels needs a readable texture, and the rect must lie inside the source.
		Color[] colors = source.GetPixels((int)pos.x, (int)pos.y, (int)size.x, (int)size.y);
		clipImg.SetPixels(colors);
		clipImg.Apply();
		
		return clipImg;
	}
	
	//포인트 회전
	public Vector2 RotateAround(Vector2 point, Vector2 axis, float angle)
	{
		// The axis-to-point vector is rotated and added back to the axis.
		Vector2 p = RotateAround(new Vector2(point.x-axis.x, point.y-axis.y), angle);
		return axis + p;
	}
	//포인트 회전
	public Vector2 RotateAround(Vector2 point, float angle)
	{
		Quaternion rotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
		Vector3 rotatedVector = rotation * new Vector3(point.x, point.y, 0);
		return new Vector2(rotatedVector.x, rotatedVector.y);
	}
	
	//버튼화면 그리기
	public void DrawPiece(Rect rt, byte piece, Texture2D texCard)
	{
		// texCard holds a 3x3 grid; piece 5 gives column 2, row 1. The texture is drawn at three
		// times the cell size and shifted, so the group clip shows only that cell.
		Rect _rect2 = new Rect(- rt.width *  Mathf.Ceil(piece % 3)
		                       , - rt.height * Mathf.Ceil(piece / 3)
		                       , rt.width * 3
		                       , rt.height * 3);

		GUI.BeginGroup(rt);

		if(null != texCard) GUI.DrawTexture(_rect2, texCard);

		GUI.EndGroup();
	}
	
	//지정 길이 이상이면 뒤에"..."을 붙임.
	public string CutString(string str, int maxlen)
	{
		string result = str;
		if(result.Length > maxlen)
			result = str.Remove(maxlen)+"...";
		return result;
	}
	
	#endregion
}
