// Stand-in for NGUI, the UI library: widgets, panels, atlases and fonts. A plain headless
// replacement: widgets keep their state (text, sprite, texture, colour, size, depth), nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of everything with an alpha that tweens can fade: widgets and panels.</summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public bool autoResizeBoxCollider = false;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	/// <summary>Where the pivot sits inside the rectangle: (0,0) bottom-left to (1,1) top-right.</summary>
	Vector2 pivotOffset
	{
		get
		{
			float x = (mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft) ? 0f :
				(mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) ? 1f : 0.5f;
			float y = (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) ? 0f :
				(mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight) ? 1f : 0.5f;
			return new Vector2(x, y);
		}
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector4 d = drawingDimensions;
			return new Vector3[]
			{
				new Vector3(d.x, d.y, 0f),
				new Vector3(d.x, d.w, 0f),
				new Vector3(d.z, d.w, 0f),
				new Vector3(d.z, d.y, 0f),
			};
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			for (int i = 0; i < 4; ++i) corners[i] = transform.TransformPoint(corners[i]);
			return corners;
		}
	}

	/// <summary>The drawn rectangle in local space: left, bottom, right, top.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	public void SetDimensions(int w, int h)
	{
		if (w < 2) w = 2;
		if (h < 2) h = 2;
		mWidth = w;
		mHeight = h;
		if (autoResizeBoxCollider) ResizeCollider();
	}

	void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector4 d = drawingDimensions;
		box.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, box.center.z);
		box.size = new Vector3(d.z - d.x, d.w - d.y, box.size.z);
	}

	/// <summary>Snaps the widget to whole pixels; subclasses also take their content's size.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;
	}

	/// <summary>Nothing is cached for drawing, so a change needs no rebuild.</summary>
	public virtual void MarkAsChanged() { }

	/// <summary>Fills one quad over the drawn rectangle: bottom-left, top-left, top-right, bottom-right.</summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Vector3[] corners = localCorners;
		Color32 c = mColor;
		for (int i = 0; i < 4; ++i)
		{
			verts.Add(corners[i]);
			cols.Add(c);
		}
		uvs.Add(new Vector2(0f, 0f));
		uvs.Add(new Vector2(0f, 1f));
		uvs.Add(new Vector2(1f, 1f));
		uvs.Add(new Vector2(1f, 0f));
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}

	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected bool mInvert = false;
	[SerializeField] protected Flip mFlip = Flip.Nothing;

	public Type type { get { return mType; } set { mType = value; } }
	public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public bool invert { get { return mInvert; } set { mInvert = value; } }
	public Flip flip { get { return mFlip; } set { mFlip = value; } }
}

public class UISprite : UIBasicSprite
{
	UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return mMat != null ? mMat.mainTexture : null;
		}
		set { mTexture = value; }
	}

	public Material material { get { return mMat; } set { mMat = value; } }

	public Shader shader
	{
		get { return mMat != null ? mMat.shader : mShader; }
		set { mShader = value; }
	}

	public Rect uvRect { get { return mRect; } set { mRect = value; } }

	/// <summary>Takes the texture's pixel size (scaled by the shown part of it).</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null) return;
		int w = Mathf.RoundToInt(tex.width * mRect.width);
		int h = Mathf.RoundToInt(tex.height * mRect.height);
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		SetDimensions(w, h);
	}
}

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	UIFont mFont;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] int mSpacingX = 0;
	[SerializeField] int mSpacingY = 0;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			ProcessText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; ProcessText(); }
	}

	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; ProcessText(); }
	}

	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
	public int spacingX { get { return mSpacingX; } set { mSpacingX = value; ProcessText(); } }
	public int spacingY { get { return mSpacingY; } set { mSpacingY = value; ProcessText(); } }

	/// <summary>The estimated size of the text as laid out in this label.</summary>
	public Vector2 printedSize
	{
		get
		{
			UpdateNGUIText();
			return NGUIText.CalculatePrintedSize(mText);
		}
	}

	/// <summary>Loads this label's settings into NGUIText for measuring.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.spacingX = mSpacingX;
		NGUIText.spacingY = mSpacingY;
		NGUIText.alignment = mAlignment;
		NGUIText.rectWidth = mOverflow == Overflow.ResizeFreely ? 1000000 : mWidth;
		NGUIText.rectHeight = (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ? 1000000 : mHeight;
		NGUIText.maxLines = 0;
	}

	/// <summary>A label that sizes itself to its text takes the text's size.</summary>
	void ProcessText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		Vector2 size = printedSize;
		int w = mOverflow == Overflow.ResizeFreely ? Mathf.CeilToInt(size.x) : mWidth;
		SetDimensions(w, Mathf.CeilToInt(size.y));
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		ProcessText();
	}
}

/// <summary>A group of widgets with its own depth, alpha and clip region.</summary>
public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	/// <summary>Centre x, y and size of the clip region before the scroll offset.</summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	/// <summary>How far the content has scrolled; the clip region moves with it.</summary>
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	public Vector4 finalClipRegion
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
	}

	/// <summary>The visible area: the clip region when clipping, else the screen.</summary>
	Vector2 viewSize
	{
		get
		{
			if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
			return new Vector2(Screen.width, Screen.height);
		}
	}

	public float width { get { return viewSize.x; } }
	public float height { get { return viewSize.y; } }

	/// <summary>Corners of the visible area in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 size = viewSize;
			float cx = 0f;
			float cy = 0f;
			if (mClipping != UIDrawCall.Clipping.None)
			{
				Vector4 cr = finalClipRegion;
				cx = cr.x;
				cy = cr.y;
			}
			float x0 = cx - size.x * 0.5f;
			float y0 = cy - size.y * 0.5f;
			float x1 = x0 + size.x;
			float y1 = y0 + size.y;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	public void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}

	/// <summary>Nothing is drawn headless, so there are no draw calls to rebuild.</summary>
	public void RebuildAllDrawCalls() { }
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip,
	}
}

/// <summary>A sprite sheet; headless it holds no sprite data.</summary>
public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
}

/// <summary>NGUI add-on that shows a Unity renderer (particles, sprite animation) inside a panel.</summary>
public class UIUnityRenderer : UIWidget
{
	public bool isOverrideShader = false;
	public bool allowSharedMaterial = false;
	public Shader customShader;
	[SerializeField] string mCustomShaderName = "";

	public string customShaderName
	{
		get { return mCustomShaderName; }
		set { mCustomShaderName = value; }
	}

	/// <summary>The renderer's materials (shared ones when allowed).</summary>
	public Material[] getMats()
	{
		Renderer r = GetComponent<Renderer>();
		if (r == null) return new Material[0];
		return allowSharedMaterial ? r.sharedMaterials : r.materials;
	}

	/// <summary>Re-applies the shader override to the renderer's materials.</summary>
	public void resetDrawCall()
	{
		if (!isOverrideShader) return;
		Shader sh = customShader;
		if (sh == null && !string.IsNullOrEmpty(mCustomShaderName)) sh = Shader.Find(mCustomShaderName);
		if (sh == null) return;
		foreach (Material m in getMats())
			if (m != null) m.shader = sh;
	}
}
