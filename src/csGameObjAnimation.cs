using UnityEngine;
using System.Collections;

/// <summary>
/// ゲームオブジェクトアニメーションクラス
/// </summary>
public class csGameObjAnimation : MonoBehaviour {	/// <summary>
	/// ゲームオブジェクトの大きさ変更をするメソッド
	/// </summary>
	/// <param name="obj">대상 객체.</param>
	/// <param name="sizeX">X축.</param>
	/// <param name="sizeY">Y축</param>
	/// <param name="target">완료시 날리는 이벤트</param>
	public static void ScaleTo(GameObject obj, float sizeX, float sizeY, GameObject target, string oncomplete){

		// A zero scale would make the object degenerate, so a tiny value is used instead.
		if(sizeX == 0){
			sizeX = 0.0001f;
		}

		if(sizeY == 0){
			sizeY = 0.0001f;
		}

		Hashtable arg = new Hashtable();
		arg.Add("x", sizeX);
		arg.Add("y", sizeY);
		arg.Add("time", 0.3f);

		// The completion callback is attached only when a target is given; the tween always lasts
		// 0.3 seconds.
		if(target != null && !target.Equals(string.Empty)){
			arg.Add("oncompletetarget", target);
			arg.Add("oncomplete", oncomplete);
		}

		iTween.ScaleTo(obj, arg);
	}
}
