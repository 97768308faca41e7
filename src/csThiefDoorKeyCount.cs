using UnityEngine;

/// <summary>
/// 抜け道の鍵のアイコン表示
/// </summary>
public class csThiefDoorKeyCount : MonoBehaviour {

}
