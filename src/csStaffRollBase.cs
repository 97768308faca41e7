/*
 * Describes one timed element of a staff roll: its start frame, name, delay, duration, start
 * position and vector, start and end scale and rotation, draw depth, kind, and a raw parameter
 * string. GetStaffRollTypeKindFromString turns a type name into the enum, and
 * GetStaffRollInfoWithType creates the matching data object. Label and image kinds get nested
 * subclasses that parse Params in their own Init overrides. Fields are set through Init or copied
 * from another instance with Copy. IsActive tells whether a frame falls inside the element's time
 * window.
 */
using UnityEngine;

public class csStaffRollBase 
{
    public enum StaffRollTypeKind
    {
        Label,
        Image,
        Sound,
        None,
    }
    public const string kKEY_STAFFROLLTYPE_LABEL = "Label";
    public const string kKEY_STAFFROLLTYPE_IMAGE = "Image";
    public const string kKEY_STAFFROLLTYPE_SOUND = "Sound";

    public float StartFrame
    {
        get { return _startFrame; }
    }
    public string Name
    {
        get { return _name; }
    }
    public float Delay
    {
        get { return _delay; }
    }
    public float Duration
    {
        get { return _duration; }
    }
    public Vector2 StartPos
    {
        get { return _startPos; }
    }
    public Vector2 Vec
    {
        get { return _vec; }
    }
    public Vector2 StartScale
    {
        get { return _startScale; }
    }
    public Vector2 EndScale
    {
        get { return _endScale; }
    }
    public float StartRotation
    {
        get { return _startRotation; }
    }
    public float EndRotation
    {
        get { return _endRotation; }
    }
    public int Depth
    {
        get { return _depth; }
    }
    public StaffRollTypeKind StaffRollType
    {
        get { return _staffRollType; }
    }
    public string Params
    {
        get { return _params; }
    }
    /// <summary>
    /// Matches the exact, case-sensitive strings "Label", "Image" and "Sound". Any other string,
    /// including an empty one, gives None; a null string also falls through to None.
    /// </summary>
    public static StaffRollTypeKind GetStaffRollTypeKindFromString(string str)
    {
        switch (str)
        {
            case kKEY_STAFFROLLTYPE_LABEL:
                return StaffRollTypeKind.Label;
            case kKEY_STAFFROLLTYPE_IMAGE:
                return StaffRollTypeKind.Image;
            case kKEY_STAFFROLLTYPE_SOUND:
                return StaffRollTypeKind.Sound;
        }
        return StaffRollTypeKind.None;
    }
    /// <summary>
    /// Label and Image get their nested info subclasses so their parameter parsing runs. Sound gets
    /// a plain base instance with no extra fields. None, or any other value, yields null, so
    /// callers must check for null.
    /// </summary>
    public static csStaffRollBase GetStaffRollInfoWithType(StaffRollTypeKind staffRollType)
    {
        switch (staffRollType)
        {
            case StaffRollTypeKind.Label:
                return new csStaffRollLabel.csStaffRollLabelInfo();
            case StaffRollTypeKind.Image:
                return new csStaffRollImage.csStaffRollImageInfo();
            case StaffRollTypeKind.Sound:
                return new csStaffRollBase();
        }
        return null;

    }

    protected float _startFrame;
    protected string _name;
    protected float _delay;
    protected float _duration;
    protected Vector2 _startPos = Vector2.zero;
    protected Vector2 _vec = Vector2.zero;
    protected Vector2 _startScale = Vector2.one;
    protected Vector2 _endScale = Vector2.one;
    protected float _startRotation;
    protected float _endRotation;

    protected int _depth;
    protected StaffRollTypeKind _staffRollType = StaffRollTypeKind.None;
    protected string _params;

    /// <summary>
    /// A null source copies nothing and only resets the kind to None. All the other fields keep
    /// their current values.
    /// </summary>
    public virtual void Copy(csStaffRollBase info)
    {
        if (info != null)
        {
            _startFrame = info.StartFrame;
            _name = info.Name;
            _delay = info.Delay;
            _duration = info.Duration;
            _startPos = info.StartPos;
            _vec = info.Vec;
            _startScale = info.StartScale;
            _endScale = info.EndScale;
            _startRotation = info.StartRotation;
            _endRotation = info.EndRotation;
            _depth = info.Depth;
            _staffRollType = info.StaffRollType;
            _params = info.Params;
        }
        else
        {
            _staffRollType = StaffRollTypeKind.None;
        }
    }
    /// <summary>
    /// Stores every value as given. Subclasses call this first and then parse the parameters
    /// argument themselves.
    /// </summary>
    public virtual void Init(float startFrame, string nnnname, float delay, float duration, Vector2 startPos, Vector2 vec, Vector2 startScale, Vector2 endScale, float startRotation, float endRotation, int depth, StaffRollTypeKind staffRollType, string parameters)
    {
        _startFrame = startFrame;
        _name = nnnname;
        _delay = delay;
        _duration = duration;
        _startPos = startPos;
        _vec = vec;
        _startScale = startScale;
        _endScale = endScale;
        _startRotation = startRotation;
        _endRotation = endRotation;
        _depth = depth;
        _staffRollType = staffRollType;
        _params = parameters;
    }

    /// <summary>
    /// The window is inclusive at both ends. For example, with a start frame of 100 and a duration
    /// of 50, frames 100 through 150 are active, while 99 and 150.5 are not. A negative duration
    /// makes every frame inactive.
    /// </summary>
    public bool IsActive(float f)
    {
        float tmpF = f - _startFrame;
        if (tmpF < 0 || _duration < tmpF)
        {
            return false;
        }
        return true;
    }
}
