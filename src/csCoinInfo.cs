/*
 * Describes one purchasable item and turns the string codes it is built from into typed values: a
 * consumable flag, an identity kind and a coin type. CoinId and Price stay strings and are
 * converted to int on every read. MaxPurchase reads a non-positive limit as unlimited.
 */
using UnityEngine;

public class csCoinInfo {
    private string _coinId          = string.Empty;
    private string _name            = string.Empty;
    private string _price           = string.Empty;
    private string _contents        = string.Empty;
    private string _paymentId       = string.Empty;
    private bool   _discountFlag    = false;
    private int    _coinCnt         = 0;
    private bool   _isConsumable    = true;
    private CoinIdentityKind _identity = CoinIdentityKind.NR;
    private string _thumbnail       = null;
    private CoinType _type          = CoinType.None;
    private int    _maxPurchase     = 0;

    public enum CoinIdentityKind
    {
        AP,
        NR,
        NS,
        FL,
        DL
    }

    public enum CoinType
    {
        None,
        C,
        Coin,
        K,
        DoorKey,
        P,
        Package,
        N,
        NonConsumable
    }

    public csCoinInfo() {
        _coinId         = string.Empty;
        _name           = string.Empty;
        _price          = string.Empty;
        _contents       = string.Empty;
        _paymentId      = string.Empty;
        _discountFlag   = false;
        _coinCnt        = 0;
        _isConsumable   = true;
        _identity       = CoinIdentityKind.NR;
        _thumbnail      = null;
        _type           = CoinType.None;
    }

    public csCoinInfo(
        string coinId, 
        string name, 
        string price,
        string contents,
        string paymentId,
        bool discountFlag, 
        int coinCnt, 
        string type,
        string identity,
        string thumbnail,
        string maxPurcharse) {
        _coinId       = coinId;
        _name         = name;
        _price        = price;
        _contents     = contents;
        _paymentId    = paymentId;
        _discountFlag = discountFlag;
        _coinCnt      = coinCnt;
        // Only the exact codes "C", "K" and "P" count as consumable; "N" or any other code gives
        // false.
        _isConsumable = type.Equals("C") || type.Equals("K") || type.Equals("P");

        // An identity code outside the five listed leaves _identity at its NR default.
        if (identity.Equals("NR")) { _identity = CoinIdentityKind.NR; } else
        if (identity.Equals("AP")) { _identity = CoinIdentityKind.AP; } else
        if (identity.Equals("NS")) { _identity = CoinIdentityKind.NS; } else
        if (identity.Equals("FL")) { _identity = CoinIdentityKind.FL; } else
        if (identity.Equals("DL")) { _identity = CoinIdentityKind.DL; }

        _thumbnail   = thumbnail;
        _maxPurchase = csAssistFunc.ToInt(maxPurcharse);

        // The parsed value is stepped to the next enum member, so a letter code lands on its full
        // name. For example, "C" (1) becomes Coin (2), "K" becomes DoorKey, "P" becomes Package
        // and "N" becomes NonConsumable. A string that names no member throws ArgumentException
        // and gives None.
        try { _type = (CoinType)System.Enum.Parse(typeof(CoinType), type); ++_type; }
        catch(System.ArgumentException) { _type = CoinType.None; }
    }

    public int CoinId {
        get { return csAssistFunc.ToInt(_coinId); }
    }

    public string Name {
        get { return _name; }
    }

    public int Price {
        get { return csAssistFunc.ToInt(_price); }
    }

    public string Contents {
        get { return _contents; }
    }

    public string PaymentId {
        get { return _paymentId; }
    }

    public bool DiscountFlag {
        get { return _discountFlag; }
    }

    public int CoinCnt {
        get { return _coinCnt; }
    }

    public bool IsConsumable {
        get { return _isConsumable; }
    }

    public CoinType Type {
        get { return _type; }
    }

    public CoinIdentityKind Identity {
        get { return _identity; }
    }

    public string Thumbnail {
        get { return _thumbnail; }
    }

    public int MaxPurchase {
        // A converted limit of zero or below reads as int.MaxValue, so a count compared against it
        // meets no cap, while a limit of 3 is returned as 3.
        get { return _maxPurchase > 0 ? _maxPurchase : int.MaxValue; }
    }
}
