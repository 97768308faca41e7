/*
 * Immutable record of one timed image placement in a doubt part. It holds an action id, the stage
 * id it belongs to, an image string, integer x and y positions and a delay. Every value is taken
 * from the constructor and exposed through read-only properties.
 */
using UnityEngine;

public class csDoubtPartActionInfo {
    private string _doubtActionId       = null;
    private string _sceStageId          = null;
    private string _image               = null;
    private float  _delay               = 1.0f;
    private int    _xPos                = 0;
    private int    _yPos                = 0;

    public csDoubtPartActionInfo(
        string doubtActionId,
        string sceStageId,
        string image, 
        int xPos, 
        int yPos,
        float delay) {
        _doubtActionId = doubtActionId;
        _sceStageId = sceStageId;
        _image = image;
        _xPos = xPos;
        _yPos = yPos;
        _delay = delay;
    }

    public string DoubtActionId {
        get { return _doubtActionId; }
    }

    public string SceStageId {
        get { return _sceStageId; }
    }

    public string Image {
        get { return _image; }
    }

    public int XPos {
        get { return _xPos; }
    }

    public int YPos {
        get { return _yPos; }
    }

    public float Delay {
        get { return _delay; }
    }
}
