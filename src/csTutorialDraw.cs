using UnityEngine;

public class csTutorialDraw : MonoBehaviour 
{
	public enum DrawType
	{
		None,
		Popup,
		Count,
	}

	/// <summary>
	/// 対象のチュートリアル.
	/// </summary>
	[SerializeField]
	private csTutorial _tutorial;
	
	private bool _isDrawing = false;
	/// <summary>
	/// 表示しているか.
	/// </summary>
	public bool IsDrawing
	{
		get
		{
			return _isDrawing;
		}
	}

	/// <summary>
	/// 終わり通知.
	/// </summary>
	public System.Action OnFinished;

	/// <summary>
	/// チュートリアルを描画するかチェック.
	/// </summary>
	/// <returns><c>true</c>, if draw tutorial was ised, <c>false</c> otherwise.</returns>
	public bool isDrawTutorial()
	{
		DrawType type = getCurrentDrawType();
		// Count is only the loop bound and is never treated as a real type.
		return (type != DrawType.None && type != DrawType.Count);
	}

	/// <summary>
	/// 描画
	/// </summary>
	public void drawContent()
	{
		if(_isDrawing)
		{
			return;
		}

		if(!isDrawTutorial())
		{
			return;
		}

		DrawType type = getCurrentDrawType();

		string key = getCurrentDrawContent();
		if(string.IsNullOrEmpty(key))
		{
			return;
		}

		// These type checks repeat isDrawTutorial and do not change the result.
		if(type == DrawType.None || type == DrawType.Count)
		{
			return;
		}

		// Stays true until the popup closes, which blocks input through checkControllTouchEnable.
		_isDrawing = true;

		if(type == DrawType.Popup)
		{
			csTutorialPopup popup = csTutorialPopup.Show(key);
			popup.OnClose = onDrawFinished;
			return;
		}
	}

	/// <summary>
	/// 描画終了時処理
	/// </summary>
	private void onDrawFinished()
	{
		_isDrawing = false;

		if(OnFinished != null)
		{
			OnFinished();
		}
	}

	/// <summary>
	/// 現在描画するタイプ
	/// </summary>
	/// <returns>The current draw type.</returns>
	public DrawType getCurrentDrawType()
	{
		string current = _tutorial.Row.Content;

		for(int type = 0; type < (int)DrawType.Count; type++)
		{
			DrawType currentType = (DrawType)type;
			// The content must begin with a type name followed by a colon, e.g. "Popup:key".
			if(current.StartsWith(currentType.ToString() + ":"))
			{
				return currentType;
			}
		}

		return DrawType.None;
	}

	/// <summary>
	/// 現在描画するコンテンツ
	/// </summary>
	/// <returns>The current draw content.</returns>
	public string getCurrentDrawContent()
	{
		string[] splits = _tutorial.Row.Content.Split(':');
		if(splits.Length <= 1)
		{
			return null;
		}
		// Only the second field is used, so "Popup:a:b" gives "a".
		return splits[1];
	}
}
