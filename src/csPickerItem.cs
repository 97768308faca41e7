/*
 * Label of one picker entry that tilts and shifts with its vertical distance from a center object,
 * giving a drum-like look. Init stores the number, center object and display type, and Start draws
 * the label. Update re-tilts the label every frame.
 */
using UnityEngine;

public class csPickerItem : MonoBehaviour
{   
    public enum Type
    {
        Number,
        Year,
        Month,
    }

    private GameObject _centerTarget;

    public int Number { get { return _number; } }

    [SerializeField]
    private UILabel _label;

    private Type _type;
    private int _number;

    [SerializeField]
    private bool isTEST;

    void Start()
    {
        // Draws the label from the value given to Init.
        resetNumber(_number);
    }

    public void Init(int number,  GameObject centerObj)
    {
        Init(number, centerObj, Type.Number);
    }

    public void Init(int number, GameObject centerObj, Type type)
    {
        _number = number;
        _centerTarget = centerObj;
        _type = type;
    }

    /// <summary>
    /// Sets the label text directly, ignoring the display type.
    /// </summary>
    public void resetNumberStr(int number, string str)
    {
        _number = number;
        _label.text = str;
    }

    public void resetNumber(int number)
    {
        _number = number;

        switch (_type)
        {
            case Type.Number:
                _label.text = _number.ToString();
                break;

            // Year and Month fill the number into a localized template at its "@d" marker.
            case Type.Year:
                _label.text = csGameManager.GetString("CM000020").Replace("@d", _number.ToString());
                break;

            case Type.Month:
                _label.text = csGameManager.GetString("CM000021").Replace("@d", _number.ToString());
                break;
        }
    }

    /// <summary>
    /// Init must set _centerTarget before the first Update. z is the world Y distance from the
    /// center. Within ±0.7 it becomes an X rotation, and the label is moved along local Y. Example:
    /// z 0.35 gives an angle of about 45, the ease gives 0.134, and the height is 45 × 0.134 × 0.5
    /// ≈ 3.0. Negative z mirrors both values. Beyond the range the label is turned 90 and flat.
    /// </summary>
    void Update()
    {
        float radius = 128.57143f;

        float anglePos = 0;
        float heightPos = 0;

        var z = _centerTarget.transform.position.y - this.transform.position.y;

        if (z == 0)
        {
            anglePos = 0;
            heightPos = 0;
        }
        else if ((0 < z && z < 0.7f) || (0 > z && z > -0.7f))
        {
            z *= radius;

            anglePos = z;
            heightPos = anglePos;

            heightPos = easeOutCirc(0, 1, heightPos / 90f);
            heightPos = (anglePos * heightPos) * 0.5f;
        }
        else
        {
            anglePos = 90;
            heightPos = 0;
        }

        csAssistFunc.RotationformSetX(_label.transform, anglePos);
        csAssistFunc.LocalTransformSetY(_label.transform, heightPos);
    }

    /// <summary>
    /// With start 0 and end 1 this returns 1 − √(1 − value²): 0 at value 0, 1 at value 1.
    /// </summary>
    private float easeOutCirc(float start, float end, float value)
    {
        end -= start;
        return -end * (Mathf.Sqrt(1 - value * value) - 1) + start;
    }
}
