using UnityEngine;

public class csMoveTexture : MonoBehaviour
{

    UITexture texture;

    [SerializeField]
    float speed;

    // Use this for initialization
    void Start()
    {
        // Requires a UITexture on the same object; Update uses it without a null check.
        texture = gameObject.GetComponent<UITexture>();
    }

    // Update is called once per frame
    void Update()
    {
        // Shifts the UV x offset by speed each frame, so scroll rate depends on frame rate.
        texture.uvRect = new Rect(texture.uvRect.x + speed
                                , texture.uvRect.y
                                , texture.uvRect.width
                                , texture.uvRect.height);
    }
}
