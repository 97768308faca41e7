/*
 * Fades a colour overlay in and out each time a star animation unit reaches its goal. Awake
 * subscribes evFinishGoal to every unit's evNeedKira and hides the overlay, and OnDestroy
 * unsubscribes. Each notification restarts the fade coroutine.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// コインを盗んだ時のお星さまアニメを制御するクラス。
/// </summary>
public class csThiefCoinHoshiAddAnimation : MonoBehaviour {

    [SerializeField]
    private csThiefCoinHoshiAddAnimationUnit[] _units;

    [SerializeField]
    private csThiefCoinHoshiCount _counter;

    [SerializeField]
    private csColorUpdater _color;

    private int _prevHoshi;

	void Awake () {
        for (int i = 0; i < 10; i++)
        {
            Debug.Log("MOU TUKAWANAI NANNDA KORE ABUNAI!!!");
            Debug.Log("MOU TUKAWANAI NANNDA KORE ABUNAI!!!");
        }

        foreach(csThiefCoinHoshiAddAnimationUnit unit in _units)
        {
            unit.evNeedKira += evFinishGoal;
        }
        _color.a = 0f;
	}

    private void OnDestroy()
    {
        foreach (csThiefCoinHoshiAddAnimationUnit unit in _units)
        {
            unit.evNeedKira -= evFinishGoal;
        }
    }

	void Update () {
	}

    private void evFinishGoal()
    {
        // A coroutine started by name can be stopped by name, so a new goal cuts off a fade in
        // progress and begins again from zero alpha.
        StopCoroutine("showAnimation");
        StartCoroutine("showAnimation");
    }

    private IEnumerator showAnimation()
    {
        _color.a = 0f;
        yield return null;
        while (_color.a < 0.8f)
        {
            // Alpha rises at 1.6 per second, reaching 0.8 in about half a second, then holds for
            // 0.3 seconds and falls at the same rate.
            _color.a += 0.8f * Time.deltaTime*2;
            yield return null;
        }
        yield return new WaitForSeconds(0.3f);
        while(_color.a > 0f)
        {
            _color.a -= 0.8f * Time.deltaTime*2;
            yield return null;
        }
        _color.a = 0;
    }
}
