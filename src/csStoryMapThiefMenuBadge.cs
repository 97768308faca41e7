using UnityEngine;
// 파벌침투 휘장 개별 UI 구성
public class csStoryMapThiefMenuBadge : MonoBehaviour
{

    [SerializeField]
    private UILabel _label;

    private void Awake()
    {
        // Badge starts hidden until setCount receives a positive count.
        gameObject.SetActive(false);
    }

    /// <summary> 카운트 값에 따라 표시형태 및 UI활성상태 제어. </summary>
    public void setCount(int cnt)
    {
        // Zero or negative counts clear the label so no stale number remains.
        if (cnt <= 0)
        {
            _label.text = string.Empty;
            gameObject.SetActive(false);
        }
        else
        {
            _label.text = cnt.ToString();
            gameObject.SetActive(true);
        }
    }
}
