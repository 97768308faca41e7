using UnityEngine;
using System.Collections.Generic;

public class csCoinParser : csXmlParserBase
{
    public enum CoinIdentity
    {
        NR,
        AP
    }

    public Dictionary<string, Dictionary<string, string>> Dic
    {
        get { return _dualDic; }
        set { _dualDic = value; }
    }

    public const string kCOIN_ID = "coin_id";
    public const string kCNT = "cnt";
    public const string kNAME = "name";
    public const string kUSD = "usd";
    public const string kCONTENT = "contents";
    public const string kPRICE = "price";
    public const string kPRICE_DISCOUNT = "price_discount";
    public const string kCONTENTS = "contents";
    public const string kSTATE = "state";
    public const string kA_PAYMENT_ID = "a_payment_id";
    public const string kI_PAYMENT_ID = "i_payment_id";
    public const string kTYPE = "type";
    public const string kIDENTITY = "identity";
    public const string kTHUMBNAIL = "thumbnail";
    public const string kPURCHARGE_MAX_CNT = "buying_limits";
    public const string kVIEW = "view";

    protected override bool isDual()
    {
        return true;
    }

    protected override string getXmlFileName()
    {
        return "XML/t_coins";
    }

    public int CoinItemCount()
    {
        if (_dualDic == null)
            return 0;

        return _dualDic.Count;
    }

    public csCoinInfo getCoinInfoWithCoinId(string coinId)
    {
        Dictionary<string, string> dic = getDic(coinId);
        csCoinInfo info = null;

        if (dic != null && dic[kSTATE].Equals("R"))
        {
            string paymentId = null;

#if UNITY_ANDROID

            {
                paymentId = dic[kA_PAYMENT_ID];
            }

#elif UNITY_IPHONE
            {
                paymentId = dic[kI_PAYMENT_ID];
            }
#endif
            string name = dic[kNAME];
            string price = dic[kPRICE];
            string contents = dic[kCONTENTS];
            bool discount = !dic[kPRICE_DISCOUNT].Equals("0");
            int cnt = csAssistFunc.ToInt(dic[kCNT]);
            string type = dic[kTYPE];
            string identity = dic[kIDENTITY];
            string thumbnail = !dic.ContainsKey(kTHUMBNAIL) ? null : dic[kTHUMBNAIL];
            string PCMaxCnt = !dic.ContainsKey(kPURCHARGE_MAX_CNT) ? null : dic[kPURCHARGE_MAX_CNT];

            info = new csCoinInfo(coinId, name, price, contents, paymentId, discount, cnt, type, identity, thumbnail, PCMaxCnt);
        }

        return info;
    }

    public 	csCoinInfo getNewbieSetInfoWithCoinId(string coinId)
    {
        Dictionary<string, string> dic = getDic(coinId);
        csCoinInfo info = null;

        if (dic != null)
        {
            string paymentId = null;

#if UNITY_ANDROID

            {
                paymentId = dic[kA_PAYMENT_ID];
            }

#elif UNITY_IPHONE
            {
                paymentId = dic[kI_PAYMENT_ID];
            }
#endif
            string name = dic[kNAME];
            string price = dic[kPRICE];
            string contents = dic[kCONTENTS];
            bool discount = !dic[kPRICE_DISCOUNT].Equals("0");
            int cnt = csAssistFunc.ToInt(dic[kCNT]);
            string type = dic[kTYPE];
            string identity = dic[kIDENTITY];
            string thumbnail = !dic.ContainsKey(kTHUMBNAIL) ? null : dic[kTHUMBNAIL];
            string PCMaxCnt = !dic.ContainsKey(kPURCHARGE_MAX_CNT) ? null : dic[kPURCHARGE_MAX_CNT];

            info = new csCoinInfo(coinId, name, price, contents, paymentId, discount, cnt, type, identity, thumbnail, PCMaxCnt);
        }

        return info;
    }

    public Dictionary<string, string> getDic(string key)
    {
        if (_dualDic.ContainsKey(key) == true)
        {
            return _dualDic[key];
        }

        return null;
    }

    public Dictionary<string, string> getDicWithPaymentId(string paymentId)
    {
        foreach (string key in _dualDic.Keys)
        {
            Dictionary<string, string> dic = _dualDic[key];

            if (dic[kSTATE].Equals("R") == false)
                continue;

#if UNITY_ANDROID

            if (dic[kA_PAYMENT_ID] == paymentId)
            {
                return dic;
            }

#elif UNITY_IPHONE
            if (dic[kI_PAYMENT_ID] == paymentId)
            {
                return dic;
            }
#endif
        }

        return null;
    }

    public csCoinInfo getCoinInfoWithPaymentId(string paymentId)
    {
        Dictionary<string, string> coinDic = getDicWithPaymentId(paymentId);
        if (object.ReferenceEquals(coinDic, null))
            return null;

        string discount = !coinDic.ContainsKey(kPURCHARGE_MAX_CNT) ? null : coinDic[kPURCHARGE_MAX_CNT];
        csCoinInfo coinInfo = new csCoinInfo(
                coinDic[kCOIN_ID],
                coinDic[kNAME],
                coinDic[kPRICE],
                coinDic[kCONTENTS],
                coinDic[kA_PAYMENT_ID],
                !coinDic[kPRICE_DISCOUNT].Equals("0"),
                csAssistFunc.ToInt(coinDic[kCNT]),
                coinDic[kTYPE],
                coinDic[kIDENTITY],
                !coinDic.ContainsKey(kTHUMBNAIL) ? null : coinDic[kTHUMBNAIL],
                discount);

        return coinInfo;
    }

    public List<csCoinInfo> getCoinList()
    {
        List<csCoinInfo> list = new List<csCoinInfo>();

        if (_dualDic == null)
        {
            return list;
        }

        foreach (string key in _dualDic.Keys)
        {
            Dictionary<string, string> dic = _dualDic[key];

            if (!dic[kSTATE].Equals("R"))
                continue;

            if (!dic[kTYPE].Equals("C"))
                continue;
            
            if (!dic[kIDENTITY].Equals(CoinIdentity.NR.ToString()))
                continue;

            string discount = !dic.ContainsKey(kPURCHARGE_MAX_CNT) ? null : dic[kPURCHARGE_MAX_CNT];
            csCoinInfo info = new csCoinInfo(dic[kCOIN_ID], dic[kNAME], dic[kPRICE], dic[kCONTENTS], 
#if UNITY_ANDROID
                dic[kA_PAYMENT_ID],
#else
                dic[kI_PAYMENT_ID],
#endif
 !dic[kPRICE_DISCOUNT].Equals("0"), csAssistFunc.ToInt(dic[kCNT]), dic[kTYPE], dic[kIDENTITY], !dic.ContainsKey(kTHUMBNAIL) ? null : dic[kTHUMBNAIL],
                discount);
            list.Add(info);
        }

        return list;
    }

    public List<csCoinInfo> getPointList()
    {
        List<csCoinInfo> list = new List<csCoinInfo>();

        if (_dualDic == null)
        {
            return list;
        }

        foreach (string key in _dualDic.Keys)
        {
            Dictionary<string, string> dic = _dualDic[key];

            if (!dic[kSTATE].Equals("R"))
                continue;

            if (!dic[kTYPE].Equals("C"))
                continue;

            Debug.Log(dic[kIDENTITY]);
            if (!dic[kIDENTITY].Equals(CoinIdentity.AP.ToString()))
                continue;

            string discount = !dic.ContainsKey(kPURCHARGE_MAX_CNT) ? null : dic[kPURCHARGE_MAX_CNT];
            csCoinInfo info = new csCoinInfo(dic[kCOIN_ID], dic[kNAME], dic[kPRICE], dic[kCONTENTS],
#if UNITY_ANDROID
                dic[kA_PAYMENT_ID],
#else
                dic[kI_PAYMENT_ID],
#endif
 !dic[kPRICE_DISCOUNT].Equals("0"), csAssistFunc.ToInt(dic[kCNT]), dic[kTYPE], dic[kIDENTITY], !dic.ContainsKey(kTHUMBNAIL) ? null : dic[kTHUMBNAIL],
                discount);
            list.Add(info);
        }

        return list;
    }

    public string[] getProductIds()
    {
        List<string> list = new List<string>();

        if (_dualDic == null)
        {
            return list.ToArray();
        }

        foreach (string key in _dualDic.Keys)
        {
            Dictionary<string, string> dic = _dualDic[key];

            if (dic[kSTATE].Equals("R") && dic[kVIEW].Equals("R"))
            {
#if UNITY_ANDROID
                string paymentId = dic[kA_PAYMENT_ID];

#elif UNITY_IPHONE || UNITY_EDITOR
                string paymentId = dic[kI_PAYMENT_ID];
#endif
                list.Add(paymentId);
            }
        }

        return list.ToArray();
    }
}
