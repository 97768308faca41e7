/*
 * An NGUI texture whose four quad corners can be displaced by serialized offsets. The offsets are
 * set through lb, lt, rt, rb or SetCornerPosition and added to the first four vertices whenever
 * OnFill regenerates the mesh.
 */
using UnityEngine;

/// <summary>
/// 頂点位置を変形させるテクスチャクラス
/// </summary>
public class csDeformationTexture : UITexture{
	/// <summary>
	/// 頂点位置指定用enum
	/// </summary>
	public enum Corner{
		LeftBottom = 0
		,LeftTop = 1
		,RightTop = 2
		,RightBottom = 3
		
	}

	/// <summary>
	/// 左下
	/// </summary>
	[HideInInspector][SerializeField]
	Vector3 mLb;

	/// <summary>
	/// 左上
	/// </summary>
	[SerializeField][HideInInspector]
	Vector3 mLt;

	/// <summary>
	/// 右上
	/// </summary>
	[SerializeField][HideInInspector]
	Vector3 mRt;

	/// <summary>
	/// 右下
	/// </summary>
	[SerializeField][HideInInspector]
	Vector3 mRb;

	/// <summary>
	/// 左下。
	/// </summary>
	/// <value>左下</value>
	public Vector2 lb{
		get{
			return mLb;
		}set{
			// The widget is marked changed only when the integer part of x or y differs, so 5.1 to
			// 5.8 updates the field silently. The z of the stored Vector3 becomes 0.
			if ((int)mLb.x != (int)value.x ||
			    (int)mLb.y != (int)value.y){
				
				this.mLb = value;
				this.MarkAsChanged();
			} else {
				this.mLb = value;
			}

		}
	}

	/// <summary>
	/// 左上。
	/// </summary>
	/// <value>左上</value>
	public Vector2 lt{
		get{
			return mLt;
		}set{
			if ((int)mLt.x != (int)value.x ||
			    (int)mLt.y != (int)value.y){
				
				this.mLt = value;
				this.MarkAsChanged();
			} else {
				this.mLt = value;
			}
		}
	}

	/// <summary>
	/// 右上。
	/// </summary>
	/// <value>右上</value>
	public Vector2 rt{
		get{
			return mRt;
		}set{
			if ((int)mRt.x != (int)value.x ||
			    (int)mRt.y != (int)value.y){
				
				this.mRt = value;
				this.MarkAsChanged();
			} else {
				this.mRt = value;
			}
		}
	}

	/// <summary>
	/// 右下。
	/// </summary>
	/// <value>右下</value>
	public Vector2 rb{
		get{
			return mRb;
		}set{
			if ((int)mRb.x != (int)value.x ||
			    (int)mRb.y != (int)value.y){
				
				this.mRb = value;
				this.MarkAsChanged();
			} else {
				this.mRb = value;
			}
		}
	}

	/// <summary>
	/// 指定した頂点の位置を返す。
	/// </summary>
	/// <param name="corner">지정한 정점의 위치를 반환</param>
	public Vector3 GetCornerPosition(Corner corner){
		switch(corner){
			case Corner.LeftBottom:
			return mLb;
			
			case Corner.LeftTop:
			return mLt;
			
			case Corner.RightTop:
			return mRt;
			
			case Corner.RightBottom:
			return mRb;
		}
		
		// Returned only for a Corner value that matches none of the four cases.
		return Vector3.zero;
	}
	
	/// <summary>
	/// 指定した頂点の位置を変更する。
	/// </summary>
	/// <param name="corner">지정한 정점의 위치를 변경</param>
	/// <param name="position">Position.</param>
	public void SetCornerPosition(Corner corner, Vector3 position){
		// Routing through the Vector2 setters discards position.z, and the change-marking rule of
		// those setters applies.
		switch(corner){
			
			case Corner.LeftBottom:
				lb = position;
			break;
			
			case Corner.LeftTop:
				lt = position;
			break;
			
			case Corner.RightTop:
				rt = position;
			break;
			
			case Corner.RightBottom:
				rb = position;
			break;

		}
	}

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols){
		base.OnFill (verts, uvs, cols);

		if(verts == null){
			return;
		}

		// The offsets are added after base.OnFill, in the same corner order as the Corner enum.
		// The size checks leave missing vertices untouched when fewer than four are generated.
		if(0 < verts.size){
			verts[0] = verts[0] + mLb;
		}

		if(1 < verts.size){
			verts[1] = verts[1] + mLt;
		}

		if(2 < verts.size){
			verts[2] = verts[2] + mRt;
		}

		if(3 < verts.size){
			verts[3] = verts[3] + mRb;
		}
	}
}
