/*
 * Drags the object while the left mouse button is held, moving it against the pointer's motion
 * since the previous frame. The step is scaled by moveAmount and frame time. In debug mode, two
 * on-screen buttons tween it along z.
 */
using UnityEngine;

public class csMoveSlide : MonoBehaviour
{
    [SerializeField]
    private float moveAmount = 30f;
    private Vector2 startPos = Vector2.zero;
    // Update is called once per frame
    void Update ()
    {
        float val_x = 0;
        float val_y = 0;
        if(Input.GetMouseButtonDown(0))
        {
            startPos = Input.mousePosition;
        }
        else if(Input.GetMouseButton(0))
        {
            Vector3 pos = Input.mousePosition;
            // Pointer moved 10 px right with moveAmount 30 and deltaTime 0.02 gives x -= 6.
            val_x = -(pos.x - startPos.x) * moveAmount * Time.deltaTime;
            val_y = -(Input.mousePosition.y - startPos.y) * moveAmount * Time.deltaTime;
            // Resetting the start every frame makes each step cover only that frame's motion.
            startPos = Input.mousePosition;
        }
        else if(Input.GetMouseButtonUp(0))
        {
            startPos = Vector2.zero;
        }
        Vector3 prevPos = this.gameObject.transform.localPosition;
        prevPos.x += val_x;
        prevPos.y += val_y;
        this.gameObject.transform.localPosition = prevPos;
	}

	private void OnGUI()
	{
		if (C.isDEBUGMODE == false)
			return;

		float btn_x;
		float btn_y;

		float sw = Screen.width ;
		float sh = Screen.height ;

		float w = 140;
		float h = 120;

		btn_x = 0;
		// Both buttons span from two button heights above the screen bottom to one height above
		// it.
		btn_y = sh - h - h ;

		if (GUI.Button(new Rect(btn_x, btn_y ,w,h), "zoom")) 
		{
            iTweenManager.MoveAddZ(0.1f, 0.2f, this.gameObject, "linear");
		}

		btn_x += w;

		if (GUI.Button(new Rect(btn_x, btn_y ,w,h), "out")) 
		{
            iTweenManager.MoveAddZ(-0.1f, 0.2f, this.gameObject, "linear");
		}
	}
}
