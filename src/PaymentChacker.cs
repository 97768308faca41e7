/*
 * Stores one pending purchase record (product id, transaction id, base64 data, origin and a
 * first-purchase flag) and a suspended-payment flag in PlayerPrefs. Key names and string values
 * are both passed through csAssistFunc.EncriptString before storage, and the string getters undo
 * this with DecriptString. SetPaymentInfo writes the record, RemovePaymentInto blanks it, and
 * ProductInfoCheck reports whether all four strings are present. Only one record exists at a time.
 */
using UnityEngine;


public class PaymentChacker : MonoBehaviour
{
#region static_valiable

    /// <summary>
    /// These are the plain names of the PlayerPrefs entries. Each is passed through
    /// csAssistFunc.EncriptString before use, so a getter finds its entry only if that call returns
    /// the same key for the same name every time.
    /// </summary>
    private const string kUSERKEY_PAYMENT_CHECKER   = "userkeysettingpchekcer";
    private const string kUSERKEY_PRODUCTID         = "userkeysetpipi";
    private const string kUSERKSY_TRANSACTION_ID    = "userkeysetpitri";           
    private const string kUSERKEY_BASE64ENC         = "userkeysetpibe";
    private const string kUSERKEY_ORIGIN            = "userkeysetpiorigin";
    private const string kUSERKEY_ISFIRST           = "userkeyisfirst";

#endregion static_valiable

#region static_property
 
    /// <summary>
    /// A missing key reads as false and any stored nonzero integer reads as true; the setter writes
    /// only 0 or 1.
    /// </summary>
    public static bool IsSuspendedPayment
    {
        get
        {
            string strPaymentCheckerKey = csAssistFunc.EncriptString(kUSERKEY_PAYMENT_CHECKER);
            if(PlayerPrefs.HasKey(strPaymentCheckerKey) == true)
            {
                return PlayerPrefs.GetInt(strPaymentCheckerKey) == 0 ? false : true;
            }
            return false;
        }
        set
        {
            string strPaymentCheckerKey = csAssistFunc.EncriptString(kUSERKEY_PAYMENT_CHECKER);
            PlayerPrefs.SetInt(strPaymentCheckerKey, value == false ? 0 : 1);
        }
    }

#endregion static_property

#region static_method

    /// <summary>
    /// Overwrites the single stored record: each string is encrypted and saved under its encrypted
    /// key, and the flag is saved as 0 or 1, so a second call fully replaces an earlier purchase.
    /// </summary>
    public static void SetPaymentInfo(string productIdentifier, string transactionIdentifier, string base64enc, string origin, bool isBuyFirst)
    {
        string str = string.Empty;
        string keyStr = string.Empty;

        MyDebug.Log("set payment info = " + productIdentifier + ", transactionIdentifier = " + transactionIdentifier + ", base64enc = " + base64enc + ", origin = " + origin );

        str = csAssistFunc.EncriptString(kUSERKEY_PRODUCTID);
        keyStr = csAssistFunc.EncriptString(productIdentifier);
        PlayerPrefs.SetString(str,keyStr);

        str = csAssistFunc.EncriptString(kUSERKSY_TRANSACTION_ID);
        keyStr = csAssistFunc.EncriptString(transactionIdentifier);
        PlayerPrefs.SetString(str,keyStr);

        str = csAssistFunc.EncriptString(kUSERKEY_BASE64ENC);
        keyStr = csAssistFunc.EncriptString(base64enc);
        PlayerPrefs.SetString(str,keyStr);

        str = csAssistFunc.EncriptString(kUSERKEY_ORIGIN);
        keyStr = csAssistFunc.EncriptString(origin);
        PlayerPrefs.SetString(str,keyStr);
    
        str = csAssistFunc.EncriptString(kUSERKEY_ISFIRST);
        PlayerPrefs.SetInt(str, isBuyFirst == false ? 0 : 1);
    }

    /// <summary>
    /// Clears the record by writing encrypted empty strings and a 0 flag rather than deleting keys,
    /// so afterwards IsBuyFirst reads false, not the true it gives when the key was never written.
    /// </summary>
    public static void RemovePaymentInto()
    {
        SetPaymentInfo(string.Empty, string.Empty, string.Empty, string.Empty, false);
    }

#endregion static_method

#region static_method_util
    /// <summary>
    /// Returns true only when all four string getters return non-empty text; the first-purchase
    /// flag plays no part.
    /// </summary>
    public static bool ProductInfoCheck()
    {
        if(string.IsNullOrEmpty(StrProductIdentifier) == false && string.IsNullOrEmpty(StrTransactionId) == false && string.IsNullOrEmpty(StrBase64Enc) == false && string.IsNullOrEmpty(StrOrigin) == false)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each string getter mirrors SetPaymentInfo: it encrypts the name to find the key, decrypts
    /// the stored value, and returns an empty string if the key was never written.
    /// </summary>
    public static string StrProductIdentifier
    {
        get
        {
            string str = string.Empty;
            string keyStr = csAssistFunc.EncriptString(kUSERKEY_PRODUCTID);
            if(PlayerPrefs.HasKey(keyStr) == true)
            {
                str = PlayerPrefs.GetString(keyStr);
                return csAssistFunc.DecriptString(str);
            }
            return string.Empty;
        }
    }

    public static string StrTransactionId
    {
        get
        {
            string str = string.Empty;
            string keyStr = csAssistFunc.EncriptString(kUSERKSY_TRANSACTION_ID);
            if(PlayerPrefs.HasKey(keyStr) == true)
            {
                str = PlayerPrefs.GetString(keyStr);
                return csAssistFunc.DecriptString(str);
            }
            return string.Empty;
        }
    }

    public static string StrBase64Enc
    {
        get
        {
            string str = string.Empty;
            string keyStr = csAssistFunc.EncriptString(kUSERKEY_BASE64ENC);
            if(PlayerPrefs.HasKey(keyStr) == true)
            {
                str = PlayerPrefs.GetString(keyStr);
                return csAssistFunc.DecriptString(str);
            }
            return string.Empty;
        }
    }

    public static string StrOrigin
    {
        get
        {
            string str = string.Empty;
            string keyStr = csAssistFunc.EncriptString(kUSERKEY_ORIGIN);
            if(PlayerPrefs.HasKey(keyStr) == true)
            {
                str = PlayerPrefs.GetString(keyStr);
                return csAssistFunc.DecriptString(str);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Defaults to true when the key is missing; when the key is present, only a stored 1 yields
    /// true.
    /// </summary>
    public static bool IsBuyFirst
    {
        get
        {
            string key = csAssistFunc.EncriptString(kUSERKEY_ISFIRST);
            if(PlayerPrefs.HasKey(key) == true)
            {
                return PlayerPrefs.GetInt(key) != 1 ? false : true;
            }
            return true;
        }
    }

#endregion static_method
}
