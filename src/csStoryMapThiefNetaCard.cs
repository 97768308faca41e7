/*
 * Shows a neta card's thumbnail on the UITexture attached to the same object. Data set before
 * Start is stored and drawn in Start; later setData calls redraw immediately. Cards without data
 * are deactivated, and cards whose neta is not yet acquired keep whatever texture they already
 * have.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class csStoryMapThiefNetaCard : MonoBehaviour
{
    /// <summary>
    /// 텍스쳐
    /// </summary>
    UITexture _tex;

    /// <summary>
    /// NETA 데이터
    /// </summary>
    private ThiefNetaData _data;
    public ThiefNetaData Data
    {
        get { return _data; }
    }

    bool _isStarted = false;

    void Awake()
    {
        // RequireComponent guarantees this lookup finds a UITexture.
        _tex = gameObject.GetComponent<UITexture>();
    }

    // Use this for initialization
    void Start()
    {
        _isStarted = true;

        refreshTexture();
    }

    public void setData(ThiefNetaData data)
    {
        _data = data;

        if(_isStarted) {
            refreshTexture();
        }
    }

    private void refreshTexture()
    {
        if(_data != null) {
            string file = "THUMB/" + _data.Thumbnail;
            // Hidden states return before loading, so the card keeps its previous texture instead
            // of being hidden.
            if(_data.Status == ThiefNetaData.NetaStatus.None || _data.Status == ThiefNetaData.NetaStatus.unacquired) {
                // 숨겼더니 다른 시트에서도 숨어 버리는 이슈가 있습니다.
                return;
            }else {
                Texture tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(file);
                // When the widget uses a material, the texture goes on that material; otherwise it
                // goes on the widget itself.
                if(_tex.material == null) {
                    _tex.mainTexture = tex;
                } else {
                    _tex.material.mainTexture = tex;
                }

                if(tex == null) {
                    MyDebug.Log("FAIL LOAD NETA THUMBNAIL FILENAME = " + file);
                }
            }
        } else {
            // A card with no data is hidden by deactivating its whole object.
            gameObject.SetActive(false);
        }
    }
}
