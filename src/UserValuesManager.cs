using System;
using System.Collections.Generic;
using UnityEngine;

namespace Six
{
	/// <summary>
	/// Key/value store of the player kept on the game server (apiUserValues). Reads come from the
	/// copy loaded by Sync and kept up to date by setValueSync; writes go to the server, and done
	/// runs when the server has answered (or failed).
	/// </summary>
	public class UserValuesManager
	{
		private static UserValuesManager _instance;

		public static UserValuesManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new UserValuesManager();
				}
				return _instance;
			}
		}

		private Dictionary<string, string> _values = new Dictionary<string, string>();

		/// <summary>The value of key, or an empty string when it has none.</summary>
		public string getValue(string key)
		{
			string value;
			if (key != null && _values.TryGetValue(key, out value))
			{
				return value;
			}
			return string.Empty;
		}

		public void setValueSync(string key, string value, Action done)
		{
			_values[key] = value;
			string[] param = { "key", key, "value", value };
			C.GM().NetMgr.SendPacket(param, csNetManager.Url_Type.UserValueSet, C.GM().gameObject,
				(csNetManager.Url_Type type, string jsonStr) =>
				{
					if (done != null) done();
					return true;
				},
				(csNetManager.Url_Type type, string jsonStr) =>
				{
					if (done != null) done();
					return true;
				});
		}

		/// <summary>
		/// Loads all of the player's values from the server (reply res_data.values, an object of
		/// key: value).
		/// </summary>
		public void Sync()
		{
			string[] param = { };
			C.GM().NetMgr.SendPacket(param, csNetManager.Url_Type.UserValueGetAll, C.GM().gameObject, receiveAll);
		}

		private bool receiveAll(csNetManager.Url_Type type, string jsonStr)
		{
			if (string.IsNullOrEmpty(jsonStr))
			{
				return false;
			}
			JSONObject jso = new JSONObject(jsonStr);
			if (jsoUtil.jsoResultCheck(jso))
			{
				JSONObject values = jsoUtil.jsoFind(jso, "res_data", "values");
				if (values != null && values.keys != null)
				{
					_values.Clear();
					for (int i = 0; i < values.keys.Count; ++i)
					{
						_values[values.keys[i]] = jsoUtil.jsoStringRead(values, values.keys[i]);
					}
				}
			}
			return true;
		}
	}
}

namespace Connect.Six
{
	/// <summary>
	/// The same store under the name the story menu imports (using Connect.Six).
	/// </summary>
	public class UserValuesManager : global::Six.UserValuesManager
	{
	}
}
