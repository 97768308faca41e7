/*
 * Shows the blinking next-page marker: every frame Update decides visibility from the parent
 * story's state, then either blanks all marker sprites or fades the dots in a rolling wave.
 * Without a Parent it is always shown.
 */
using UnityEngine;

public class csStoryNextScenario : csStoryUserStatusPartsBase
{
    [SerializeField] private UIWidget   _widgetThief;
    [SerializeField] private UISprite   _spriteNext;                     // 「･･･」と次ページ送りマーク
    [SerializeField] private UISprite[] _spriteNextType2;                // TAP演出・３つ・DOTで点滅

    private bool      _isAnimating; 
    private Vector3   _homePos;
	[SerializeField] private float _moveNextLength = 30f;
	[SerializeField] private iTween.EaseType _easeType = iTween.EaseType.linear;


    // Update is called once per frame
    void Update ()
    {
        bool isNextVisible = false;

        if (null != Parent)
        {
            // Visible only when drawing has finished, the delay has passed, labels are not hidden,
            // updates are enabled and auto play is off.
            isNextVisible = ((Parent.Story.IsDrawing == false) && (Parent.Story.isPassedDelayTime == true) && (Parent.Story.StoryAni.isDontShowLabelMode() == false));
            
            if (Parent.Story.checkUpdateEnable() == false) 
            {
                isNextVisible = false;
            }

            if (Parent.Story.BoolAutoPlayOn == true)
            {
                isNextVisible = false;        // if in AutoPlay
            }
        }
        else
        {
            // 親が取得できていない時は表示
            isNextVisible = true;
        }

        if (isNextVisible == false)
        {
            if( null != _widgetThief) _widgetThief.alpha = 0.0f;
            updateAllAlpha(0.0f); // 消しているとき
        }
        else
        {
            if( null != _widgetThief) _widgetThief.alpha = 1.0f;
			// The phase restarts every 0.5 s; at Time.time 1.2 it is 240 % 100 = 40, so alpha 0.4.
			int alphaTime = (int)(Time.time * 200.0f) % 100;
            float alpha = ((float)alphaTime / 100.0f);
            updateIndentAlpha(alpha);
        }
    }


    public void commitView()
    {
    }


	void updateIndentAlpha(float val)
	{
		float alpha = val;

		foreach( UISprite sprite in _spriteNextType2 )
		{
			// Each dot gets 0.3 to 1.0, then the phase drops 0.33 and wraps; phase 0.2 gives 0.44,
			// 0.909, 0.678.
			sprite.alpha = 0.7f * alpha + 0.3f;
			alpha -= 0.33f;
			if( alpha < 0.0f ) ++alpha;
		}
	}

	void updateAllAlpha( float val )
	{
		foreach( UISprite sprite in _spriteNextType2 )
		{
			sprite.alpha = val;
		}
	}
}
