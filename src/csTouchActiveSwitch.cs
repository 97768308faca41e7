/*
 * In debug mode, counts mouse or touch presses and flips every target's active state once the
 * count reaches 8. The first press starts a 5-second coroutine that zeroes the count, so the
 * presses must come within that window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csTouchActiveSwitch : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _targets;

    private int cnt;

    void Start()
    {
        cnt = 0;
    }

    void Update()
    {
        if (C.isDEBUGMODE)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (0 == cnt)
                {
                    StartCoroutine(ResetWatch());
                }
                cnt++;

                // Under the MONEY project each press counts twice, so four presses reach 8 there.
                if (C.kPROJECT == C.PROJECT.MONEY)
                {
                    cnt++;
                }
            }

            if (8 <= cnt)
            {
                foreach (GameObject target in _targets)
                {
                    target.SetActive(!target.activeSelf);
                }
                cnt = 0;
                StopCoroutine("ResetWatch");
            }
        }
    }

    IEnumerator ResetWatch()
    {
        yield return new WaitForSeconds(5f);
        cnt = 0;
    }
}
