/*
 * Lighting test for a sprite character over a switchable background. Start calls Init, which
 * applies every setting once from the field defaults. After the change button is pressed, a column
 * of buttons flips diffuse shaders, backlighting and background, cycles light colour and
 * intensities through the serialized arrays, or starts a light move. Most buttons change a field
 * and then call the matching setter, so the scene follows that field.
 */
using UnityEngine;
using Prime31;

public class csTestLightMove : MonoBehaviourGUI
{


    [SerializeField]
    private SsSprite _bg;
    [SerializeField]
    private UITexture _texture;
    [SerializeField]
    private SsSprite _ch;
    [SerializeField]
    private Light _spotLight;
    [SerializeField]
    private Light _pointLight;
    [SerializeField]    
    private Light _directionalLight;


    /// <summary>
    /// While true, OnGUI draws the settings column instead of the change button.
    /// </summary>
    private bool _isChangeMode = false;
    private bool _isBacklighting = false;
    
    [SerializeField]
    private Color[] _lightColor;
    [SerializeField]
    private float[] _lightIntensitys;
    [SerializeField]
    private float[] _directionLightIntensitys;

    private bool _isChDiffuse = true;
    private bool _isBGDiffuse = true;

    /// <summary>
    /// Indices into _lightColor, _lightIntensitys and _directionLightIntensitys; the setters reset
    /// any index at or past its array's length to 0.
    /// </summary>
    private byte _byLightColor = 1;
    private byte _byLightIntensity = 4;
    private byte _byDirectionLightIntensity = 1;
    
	// Use this for initialization
	void Start ()
    {
        Init();
	}
	
    void Init()
    {
        setChMaterial();
        setBGMaterial();        
        setChBackLighting();
        setLightColor();
        setLightIntensity();
        setDirectionLightIntensity();
    }

    void OnGUI()
    {

        
        // The condition is evaluated left to right, so the button is drawn only while not in
        // change mode.
        if( _isChangeMode == false && GUI.Button(new Rect(0,0,100,80), "change" ) )
        {
            _isChangeMode = true;
        }


        if (_isChangeMode)
        {
            beginColumn();





            if (GUILayout.Button( _isChDiffuse == false ? "CH DIFFUSE OFF" : "CH DIFFUSE ON"))
            {
                _isChDiffuse = !_isChDiffuse;
                setChMaterial();
            }

            if (GUILayout.Button(_isBGDiffuse == false ? "BG DIFFUSE OFF" : "BG DIFFUSE ON"))
            {
                _isBGDiffuse = !_isBGDiffuse;
                setBGMaterial();
            }

            if (GUILayout.Button( _isBacklighting == false ? "BACKLIGHT OFF" : "BACKLIGHT ON"))
            {
                _isBacklighting = !_isBacklighting;
                setChBackLighting();
            }

            if (GUILayout.Button("Change BG"))
            {
                _texture.gameObject.SetActive(!_texture.gameObject.activeSelf );
                _bg.gameObject.SetActive(!_bg.gameObject.activeSelf);
            }

            // Incrementing before the setter cycles the index, e.g. with three colours, index 2
            // becomes 3 and setLightColor resets it to 0.
            if (GUILayout.Button("CHANGE COLOR= " + _byLightColor))
            {
                _byLightColor++;
                setLightColor();                
            }

            if (GUILayout.Button("CHANGE LIGHT INTENSITY = " + _byLightIntensity))
            {
                _byLightIntensity++;
                setLightIntensity();
            }

            if (GUILayout.Button("CHANGE DIRECTION LIGHT INTENSITY = " + _byDirectionLightIntensity))
            {
                _byDirectionLightIntensity++;
                setDirectionLightIntensity();
            }


            if (GUILayout.Button("ANIMATION 01"))
            {
                // The animation moves whichever light is currently active: the spot light when
                // backlighting, otherwise the point light.
                Light l = _isBacklighting == false ?  _pointLight : _spotLight;

                csAssistFunc.LocalTransformSetXAndY(l.gameObject.transform, -2.540255f, 0f);

                // Starts the iTween event named MoveLeftToRight on that light from the position
                // set just above, then closes the column.
                iTweenEvent evt = iTweenEvent.GetEvent(l.gameObject, "MoveLeftToRight");
                evt.Play();

                _isChangeMode = false;
            }

            if (GUILayout.Button("CLOSE") )
            {
                _isChangeMode = false;
            }

                endColumn();
        }

    }

    void setChMaterial()
    {
        // Every material of the character sprite gets Sprites/Diffuse, which reacts to scene
        // lights, or Sprites/Default.
        int cnt = _ch._materials.Length;

        for( int i=0; i<cnt; i++ )
        {
            Material m = _ch._materials[i];
            if (_isChDiffuse)
            {
                m.shader = Shader.Find("Sprites/Diffuse");
            }
            else
            {
                m.shader = Shader.Find("Sprites/Default");
            }
        }
    }

    void setBGMaterial()
    {        
        // Only the active background is updated, and the texture takes precedence if both are
        // active; an inactive one keeps its old shader.
        if (_texture.gameObject.activeSelf)
        {
            Material m = _texture.material;
            if (_isBGDiffuse)
            {
                m.shader = Shader.Find("Sprites/Diffuse");
            }
            else
            {
                m.shader = Shader.Find("Sprites/Default");
            }
        }
        else if (_bg.gameObject.activeSelf)
        {
            int cnt = _bg._materials.Length;

            for (int i = 0; i < cnt; i++)
            {
                Material m = _bg._materials[i];
                if (_isBGDiffuse)
                {
                    m.shader = Shader.Find("Sprites/Diffuse");
                }
                else
                {
                    m.shader = Shader.Find("Sprites/Default");
                }
            }
        }
    }

    void setChBackLighting()
    {
        // One of the two lights is switched on: the spot light when backlighting, the point light
        // otherwise.
        _spotLight.gameObject.SetActive(_isBacklighting);
        _pointLight.gameObject.SetActive(!_isBacklighting);

        if (_isBacklighting)
        {
            // Backlighting pushes the character to local z -400; without it the character sits at
            // z -1.
            csAssistFunc.LocalTransformSetZ(_ch.gameObject.transform, -400);            
            _spotLight.gameObject.SetActive(true);
        }
        else
        {
            csAssistFunc.LocalTransformSetZ(_ch.gameObject.transform, -1);
        }
    }

    void setLightColor()
    {

        // Wraps an index at or past the array length back to 0; both lights then share the chosen
        // colour.
        if( _byLightColor >= _lightColor.Length )
        {
            _byLightColor = 0;
        }
        _spotLight.color = _lightColor[_byLightColor];
        _pointLight.color = _lightColor[_byLightColor];
    }

    void setLightIntensity()
    {
        // Same wrap as the colour index; the spot and point lights get equal intensity.
        if (_byLightIntensity >= _lightIntensitys.Length)
        {
            _byLightIntensity = 0;
        }

        _spotLight.intensity = _lightIntensitys[_byLightIntensity];
        _pointLight.intensity = _lightIntensitys[_byLightIntensity];
    }

    void setDirectionLightIntensity()
    {
        if (_byDirectionLightIntensity >= _directionLightIntensitys.Length)
        {
            // Only the directional light uses this separate intensity table.
            _byDirectionLightIntensity = 0;
        }
        _directionalLight.intensity = _directionLightIntensitys[_byDirectionLightIntensity];        
    }
}
