/*
 * Decides whether to show the share popup, the review popup or neither, using two "don't show"
 * flags kept in PlayerPrefs. A flag counts as set only when its stored int equals kFlagOn; a
 * missing key or any other value leaves that popup eligible. Each popup receives evSnsFlagOn or
 * evReviewFlagOn as both its action callback and its don't-show callback, so either outcome stores
 * the flag and that popup is not offered again.
 */
using UnityEngine;

public class csShowSNSorReview
{
    /// <summary>
    /// The stored value that marks a popup as not to be shown; any other stored int counts as off.
    /// </summary>
    private const int kFlagOn = 1;      // 1:ON

    public static bool showActionPopup(string missionId, bool isSNS)
    {
        // Key names go through csAssistFunc.EncriptString, and the same calls appear in
        // evSnsFlagOn and evReviewFlagOn. Reads and writes hit the same key only while every call
        // site passes identical strings.
        string snsDontShow = csAssistFunc.EncriptString("kuserkeythiefsnsdontshow");
        string reviewDontShow = csAssistFunc.EncriptString("kuserkeythiefreviewdontshow");

        bool isSnsFlag = false;
        bool isReviewFlag = false;

        if (PlayerPrefs.HasKey(snsDontShow))
        {
            if (PlayerPrefs.GetInt(snsDontShow) == kFlagOn)
            {
                isSnsFlag = false;
            }
            else
            {
                isSnsFlag = true;
            }
        }
        else
        {
            isSnsFlag = true;
        }

        if (PlayerPrefs.HasKey(reviewDontShow))
        {
            if (PlayerPrefs.GetInt(reviewDontShow) == kFlagOn)
            {
                isReviewFlag = false;
            }
            else
            {
                isReviewFlag = true;
            }
        }
        else
        {
            isReviewFlag = true;
        }

        if (!isSnsFlag && !isReviewFlag)
        {
            // どちらも、不要　終了
            return false;
        }

        // When only one popup is eligible it is shown. When both are eligible, the isSNS argument
        // alone chooses: true shows the share popup and false shows the review popup.
        if (isSnsFlag && !isReviewFlag)
        {
            // sns
            csShareSnsPopup.show(missionId, evSnsFlagOn, evSnsFlagOn);
        }
        else if (!isSnsFlag && isReviewFlag)
        {
            // review
            csReviewPleasePopup.show(missionId, evReviewFlagOn, evReviewFlagOn);
        }
        else if (isSNS)
        {
            // 確率：sns
            csShareSnsPopup.show(missionId, evSnsFlagOn, evSnsFlagOn);
        }
        else
        {
            // 確率：レビュー
            csReviewPleasePopup.show(missionId, evReviewFlagOn, evReviewFlagOn);
        }

        // True means a popup was requested, not that the user acted on it.
        return true;
    }

    public static bool showReviewPopup(string missionId)
    {
        string reviewDontShow = csAssistFunc.EncriptString("kuserkeythiefreviewdontshow");

        bool isReviewFlag = false;

        if (PlayerPrefs.HasKey(reviewDontShow))
        {
            if (PlayerPrefs.GetInt(reviewDontShow) == kFlagOn)
            {
                isReviewFlag = false;
            }
            else
            {
                isReviewFlag = true;
            }
        }
        else
        {
            isReviewFlag = true;
        }

        if (!isReviewFlag)
        {
            // 不要
            return false;
        }

        // review
        csReviewPleasePopup.show(missionId, evReviewFlagOn, evReviewFlagOn);

        return true;
    }

    private static void evSnsFlagOn()
    {
        string snsDontShow = csAssistFunc.EncriptString("kuserkeythiefsnsdontshow");

        // Once this is written, showActionPopup and showReviewPopup read the key as set and skip
        // the share popup from then on.
        PlayerPrefs.SetInt(snsDontShow, kFlagOn);
    }

    private static void evReviewFlagOn()
    {
        string reviewDontShow = csAssistFunc.EncriptString("kuserkeythiefreviewdontshow");

        PlayerPrefs.SetInt(reviewDontShow, kFlagOn);
    }
}
