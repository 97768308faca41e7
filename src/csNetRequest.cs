/*
 * Generic network request component: T1 is the parsed result type and T2 the concrete request
 * component type. Callers fill parameters, then call Send, which flattens them into an alternating
 * key/value array and hands it with UrlType to the network manager, registering receiveData as the
 * handler. On a reply that passes the result check and matches UrlType, the subclass's parse
 * overrides turn it into T1, which is delivered through OnResult. Subclasses are expected to
 * override UrlType and at least one parse method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csNetRequest<T1, T2>: MonoBehaviour where T2: MonoBehaviour
{
    #region value



    private Dictionary<string, string> _params = null;
    public System.Action<T1> OnResult;
    #endregion

    #region virtual function

    /// <summary>
    /// Base value Error; subclasses override it to pick the endpoint, and receiveData only parses
    /// replies of this same type.
    /// </summary>
    protected virtual csNetManager.Url_Type UrlType
    {
        get
        {
            return csNetManager.Url_Type.Error;
        }
    }

	/// <summary>
	/// Reuses an existing T2 on the object, so repeated calls share one component and its
	/// parameters.
	/// </summary>
	public static T2 GetRequest(GameObject gameObject)
    {
        T2 req = gameObject.GetComponent<T2>();
        if (req == null)
        {
            req = gameObject.AddComponent<T2>();            
        }
        return req;
    }

    #endregion

    #region set, get param
    /// <summary>
    /// Stores the caller's dictionary itself, so later AddParam calls write into that same map.
    /// </summary>
    public void SetParams(Dictionary<string, string> _params)
    {
        this._params = _params;
    }

    public string GetParam(string key)
    {
        if (_params != null && _params.ContainsKey(key))
        {
            return _params[key];
        }

        return null;
    }

    public void AddParam(string key, string value)
    {
        if (_params == null)
        {
            _params = new Dictionary<string, string>();
        }

        // An existing key is overwritten, so each key is sent once with its last value.
        _params[key] = value;
    }
    #endregion

    // Network Send
    public virtual void Send()
    {
        // {"id":"7","page":"2"} becomes ["id","7","page","2"], in dictionary enumeration order.
        List<string> sendParams = new List<string>();

        if (_params != null)
        {
            foreach (string str in _params.Keys)
            {
                string value = _params[str];
                sendParams.Add(str);
                sendParams.Add(value);
            }
        }

        // 받아오는 핸들러
        C.GM().NetMgr.SendPacket(sendParams.ToArray(), UrlType, this.gameObject, receiveData);
    }

    // Network Receive
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // An empty or null reply is reported as failure without parsing.
        if (jsonStr == null || jsonStr.Equals(string.Empty))
            return false;

        JSONObject jso = new JSONObject(jsonStr);
        if (jsoUtil.jsoResultCheck(jso) == true)
        {
            // A reply of another URL type still returns true but never reaches OnResult.
            if (type == UrlType)
            {
                // 파싱은 각클래스에 위임
                // 1. list형태
                T1 ret = parseContents(jso);

                // 2. dictionary형태일때 ex) { "res_data" : {...} }
                if (ret == null)
                {
                    // Fallback for replies whose payload is an object under "res_data" rather than
                    // a list.
                    IDictionary dic = MiniJSON.Json.Deserialize(jsonStr) as IDictionary;
                    object data = dic["res_data"];
                    ret = parseContentsWithDictionary(data);
                }

                // OnResult is called even when both parse paths produced null.
                if (OnResult != null)
                {
                    OnResult(ret);
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Base returns null, which makes receiveData try parseContentsWithDictionary.
    /// </summary>
    protected virtual T1 parseContents(JSONObject jso)
    {
        object ret = null;
        return (T1)ret;
    }

    /// <summary>
    /// Base also returns null; a subclass not overriding either method delivers null to OnResult.
    /// </summary>
    protected virtual T1 parseContentsWithDictionary(object jso)
    {
        object ret = null;
        return (T1)ret;
    }
}
