/*
 * Polls the THIEF item info every 0.2 s and animates the label whenever the StardustTicket count
 * changes. It looks for the count-up effect in children if none is assigned, and ends without
 * polling if none is found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 報酬　ステータスラベル.
/// </summary>
public class csStardustTicketLabelCount : MonoBehaviour
{
    [SerializeField]
    private csLabelCountupEffect _countupEffect;

    public int _ticket = 0;

    IEnumerator Start()
    {
        if (_countupEffect == null)
        {
            _countupEffect = gameObject.GetComponentInChildren<csLabelCountupEffect>();
        }

        if (_countupEffect != null)
        {
            ItemInfoThief userItem = C.GM().GameInfo.getItemInfo<ItemInfoThief>();
            int initTicket = userItem.StardustTicket;
            // The first count-up starts from _ticket, which is 0 unless set in the inspector, and
            // runs to the current count.
            this._countupEffect.Play((float)_ticket, (float)initTicket);
            this._ticket = initTicket;

            while (true)
            {
                int ticket = C.GM().GameInfo.getItemInfo<ItemInfoThief>().StardustTicket;
                if (this._ticket != ticket)
                {
                    this._countupEffect.Play((float)this._ticket, (float)ticket);
                    this._ticket = ticket;
                }

                // The loop never exits, so polling lasts for this component's lifetime.
                yield return new WaitForSeconds(0.2f);
            }
        }
    }
}
