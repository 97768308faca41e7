using UnityEngine;

namespace Six
{
	/// <summary>
	/// Progress of the gacha missions that happen outside the gacha screen (coin purchases, login
	/// bonuses), kept in the player's values; after the first purchase or the third login bonus
	/// the game asks once for a review.
	/// </summary>
	public class csGachaMissionChecker
	{
		private const string kKEY_BUY_COIN = "kuserkeygachamissionbuycoin";
		private const string kKEY_LOGIN_BONUS = "kuserkeygachamissionloginbonus";
		private const string kKEY_REVIEW_SHOWN = "kuserkeygachamissionreviewshown";
		private const int kREVIEW_LOGIN_BONUS_COUNT = 3;

		private static csGachaMissionChecker _instance;

		public static csGachaMissionChecker Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new csGachaMissionChecker();
				}
				return _instance;
			}
		}

		public void checkBuyCoin()
		{
			countUp(kKEY_BUY_COIN);
		}

		public void checkLoginBonus()
		{
			countUp(kKEY_LOGIN_BONUS);
		}

		/// <summary>
		/// True once, when a review should be asked for; it is then marked as asked.
		/// </summary>
		public bool isShowReviewFlagOn()
		{
			UserValuesManager values = UserValuesManager.Instance;
			if (values.getValue(key(kKEY_REVIEW_SHOWN)) == "1")
			{
				return false;
			}
			bool isOn = count(kKEY_BUY_COIN) >= 1 || count(kKEY_LOGIN_BONUS) >= kREVIEW_LOGIN_BONUS_COUNT;
			if (isOn)
			{
				values.setValueSync(key(kKEY_REVIEW_SHOWN), "1", null);
			}
			return isOn;
		}

		private static string key(string name)
		{
			return csAssistFunc.EncriptString(name);
		}

		private static int count(string name)
		{
			return csAssistFunc.ToInt(UserValuesManager.Instance.getValue(key(name)));
		}

		private static void countUp(string name)
		{
			UserValuesManager.Instance.setValueSync(key(name), (count(name) + 1).ToString(), null);
		}
	}
}
