/*
 * Public entry points that open sample popups, a web view or the game creation scene; Start and
 * Update do nothing.
 */
using UnityEngine;


public class csTestPopups : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void PopuplWithTitleAndMessage()
	{
        // Opens a YESNO popup with both a title and a long message.
        GameObject objPopup = csPopup.showPopupL(ePOPUP_TYPE.YESNO, "The title",
            "This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. ");
	}

	public void PopuplWithMessage()
	{
		// Same popup type with an empty title, giving a message-only layout with a longer text.
		GameObject objPopup = csPopup.showPopupL(ePOPUP_TYPE.YESNO, string.Empty,
		                                                            "This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. This is the message. ");
	}

    public void Webview()
    {
        // Opens a web view popup with a page address and a title for it.
        csWebviewPopup.Show("http://www.google.com", "Google");
    }

    public void Startgame()
    {
        csGameManager.MoveToGameManagerCreateScene();
    }


}
