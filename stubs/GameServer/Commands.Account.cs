// Stand-in for the game's server: the account, notice, option, help, character-info and tutorial commands.
// The reply fields are those the game's callers read (csMoveDevicePage/Popup, csRegistNamePopup, csName,
// csAgeVerificationPopup, csNoticeController, csNoticeList, csStoryMenuBase, csFAQList, csHelpQuestion,
// csWebInquiry, csInformationPerson, csInformationPersonDetail/List, csTutorialManager). The notices and the
// questions and answers are the server's own content: data/server/notices.tsv and data/server/qna.tsv.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	public partial class User
	{
		public string FirstName = "";
		public string LastName = "";
		public int PayPossible = -1;
		public string PushStatus = "1";
		public int FavoCharNo = 0;
		// The device-transfer password as the game sends it (its own encoding of the text); empty: none issued.
		public string MovePass = "";
		public DateTime MovePassTime;
		public List<string> ShownNotices = new List<string>();
		public List<string> ReadNotices = new List<string>();
		public List<string> ClearedTutorialSteps = new List<string>();
		public List<Dictionary<string, string>> Inquiries = new List<Dictionary<string, string>>();
	}

	public partial class Server
	{
		// The transfer code is the user id plus this offset (UserInfo.GetMoveDeviceUserId).
		const long MoveCodeOffset = 666666666;

		partial void RegisterAccountCommands()
		{
			_commands["/apiMy/registMoveDevice"] = RegistMoveDevice;
			_commands["/apiUser/tryMoveDevice"] = TryMoveDevice;
			_commands["/apiMy/registUserName"] = RegistUserName;
			_commands["/apiPayment/setAge"] = SetAge;
			_commands["/apiNotice/getNoticeList"] = r => NoticeList(r.User, Notices());
			_commands["/apiNotice/setNoticeRead"] = SetNoticeRead;
			_commands["/apiNotice/setNoticeReceiveItem"] = SetNoticeReceiveItem;
			_commands["/apiPush/setPushStatus"] = SetPushStatus;
			_commands["/apiHelp/getQuestionAndAnswerList"] = r => QuestionAndAnswerList();
			_commands["/apiWebView/inquiry"] = Inquiry;
			_commands["/apiMy/getUserStageInfo"] = UserStageInfo;
			_commands["/apiMy/registFavoCharNo"] = RegistFavoCharNo;
			_commands["/apiTutorial/clearActionEachTutorialStep"] = ClearTutorialStep;
			_commands["/apiTest/getRow"] = TestGetRow;
		}

		// auth_code: the caller's own transfer code; auth_pass: the password the player chose.
		object RegistMoveDevice(Request r)
		{
			if (r["auth_code"] != MoveCode(r.User)) return Fail(400, "The transfer code is not yours.");
			if (r["auth_pass"].Length == 0) return Fail(400, "Enter a password.");
			r.User.MovePass = r["auth_pass"];
			r.User.MovePassTime = DateTime.Now;
			return Ok();
		}

		// On the new device: the code and password issued on the old one move that user onto this device
		// (its _uuid), so the next login without id finds it. A password is used once, within 24 hours of its issue.
		object TryMoveDevice(Request r)
		{
			User target = null;
			foreach (User u in Users.Values)
				if (MoveCode(u) == r["auth_code"]) target = u;
			if (target == null || target.MovePass.Length == 0 || target.MovePass != r["auth_pass"] || DateTime.Now > target.MovePassTime.AddHours(24))
				return Fail(400, "The transfer code or the password is wrong.");
			foreach (User u in Users.Values)
				if (u.Uuid == r["_uuid"]) u.Uuid = "";
			target.Uuid = r["_uuid"];
			target.MovePass = "";
			return Ok();
		}

		static string MoveCode(User u)
		{
			long id;
			return long.TryParse(u.Id, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? (id + MoveCodeOffset).ToString(CultureInfo.InvariantCulture) : "";
		}

		object RegistUserName(Request r)
		{
			if (r["first_name"].Length == 0 || r["last_name"].Length == 0) return Fail(400, "Enter both names.");
			r.User.FirstName = r["first_name"];
			r.User.LastName = r["last_name"];
			r.User.Name = r["last_name"] + r["first_name"];
			return new Dictionary<string, object> { { "first_name", r.User.FirstName }, { "last_name", r.User.LastName }, { "regist_name", r.User.Name } };
		}

		// birth_year: yyyyMMdd. The age follows from today; the monthly purchase cap from the age
		// (under 16: 5000, 16 to 19: 10000, -1: none).
		object SetAge(Request r)
		{
			DateTime birth;
			if (!DateTime.TryParseExact(r["birth_year"], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birth) || birth > DateTime.Today)
				return Fail(400, "The date of birth is not valid.");
			int age = DateTime.Today.Year - birth.Year;
			if (birth.AddYears(age) > DateTime.Today) age--;
			r.User.Age = age.ToString(CultureInfo.InvariantCulture);
			r.User.PayPossible = age < 16 ? 5000 : age < 20 ? 10000 : -1;
			return new Dictionary<string, object> { { "age", r.User.Age }, { "paypossible", r.User.PayPossible } };
		}

		// A notice: n_idx, notice_type, title, content, item_id, registdate (one tab-separated line each).
		List<string[]> Notices()
		{
			var list = new List<string[]>();
			string path = Path.Combine(DataDir, "server", "notices.tsv");
			if (!File.Exists(path)) return list;
			foreach (string line in File.ReadAllLines(path))
			{
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] f = line.Split('\t');
				if (f.Length >= 6) list.Add(f);
			}
			return list;
		}

		// The start's popup round (csNoticeController): the notices this user has not been shown yet.
		public Dictionary<string, object> NoticePopups(User u)
		{
			var fresh = new List<string[]>();
			foreach (string[] n in Notices())
				if (!u.ShownNotices.Contains(n[0]))
				{
					fresh.Add(n);
					u.ShownNotices.Add(n[0]);
				}
			return NoticeList(u, fresh);
		}

		Dictionary<string, object> NoticeList(User u, List<string[]> notices)
		{
			var list = new List<object>();
			foreach (string[] n in notices)
			{
				var d = new Dictionary<string, object>();
				d["n_idx"] = n[0];
				d["notice_type"] = n[1];
				d["title"] = n[2];
				d["content"] = n[3].Replace("\\n", "\n");
				d["item_id"] = n[4];
				d["is_received"] = u.ReadNotices.Contains(n[0]) ? "Y" : "N";
				d["registdate"] = n[5];
				list.Add(d);
			}
			return new Dictionary<string, object> { { "notice_list_cnt", list.Count }, { "notice_list", list } };
		}

		// Notices still waiting for the player: an item not yet received, or an X notice not yet read.
		public int UnreadNotices(User u)
		{
			int n = 0;
			foreach (string[] f in Notices())
				if (!u.ReadNotices.Contains(f[0]) && (f[4].Length > 0 || f[1] == "X")) n++;
			return n;
		}

		string[] Notice(string idx)
		{
			foreach (string[] n in Notices())
				if (n[0] == idx) return n;
			return null;
		}

		object SetNoticeRead(Request r)
		{
			if (Notice(r["n_idx"]) == null) return Fail(404, "No such notice.");
			if (!r.User.ReadNotices.Contains(r["n_idx"])) r.User.ReadNotices.Add(r["n_idx"]);
			return new Dictionary<string, object> { { "n_idx", r["n_idx"] } };
		}

		// The notice's item goes to the user once; coins come back for csGameManager.parsingCoin.
		object SetNoticeReceiveItem(Request r)
		{
			string[] n = Notice(r["n_idx"]);
			if (n == null || n[4].Length == 0) return Fail(404, "This notice has no item.");
			if (r.User.ReadNotices.Contains(n[0])) return Fail(400, "The item has already been received.");
			r.User.ReadNotices.Add(n[0]);
			int cnt;
			r.User.Items.TryGetValue(n[4], out cnt);
			r.User.Items[n[4]] = cnt + 1;
			var d = new Dictionary<string, object>();
			d["n_idx"] = n[0];
			d["res_message"] = "Received: " + n[2];
			d["my_coin"] = r.User.Coin;
			d["free_coin"] = r.User.FreeCoin;
			return d;
		}

		object SetPushStatus(Request r)
		{
			if (r["status"] != "0" && r["status"] != "1") return Fail(400, "status is 0 or 1.");
			r.User.PushStatus = r["status"];
			return new Dictionary<string, object> { { "push_status", r.User.PushStatus } };
		}

		// data/server/qna.tsv: title, content (one tab-separated line each).
		List<string[]> QuestionsAndAnswers()
		{
			var list = new List<string[]>();
			string path = Path.Combine(DataDir, "server", "qna.tsv");
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					if (line.Length == 0 || line.StartsWith("#")) continue;
					string[] f = line.Split('\t');
					if (f.Length >= 2) list.Add(f);
				}
			return list;
		}

		object QuestionAndAnswerList()
		{
			var list = new List<object>();
			foreach (string[] f in QuestionsAndAnswers())
				list.Add(new Dictionary<string, object> { { "title", f[0] }, { "content", f[1].Replace("\\n", "\n") } });
			return new Dictionary<string, object> { { "question_and_answer_list_cnt", list.Count }, { "question_and_answer_list", list } };
		}

		object Inquiry(Request r)
		{
			if (r["email"].IndexOf('@') <= 0) return Fail(400, "Enter a mail address.");
			if (r["content"].Trim().Length == 0) return Fail(400, "Enter the message.");
			r.User.Inquiries.Add(new Dictionary<string, string> { { "email", r["email"] }, { "category", r["category"] }, { "content", r["content"] } });
			return Ok();
		}

		// The stages the user has read to the end (StageStates "read"): their characters' profiles open in the info room.
		object UserStageInfo(Request r)
		{
			var list = new List<object>();
			foreach (KeyValuePair<string, string> s in r.User.StageStates)
				if (s.Value == "read") list.Add(new Dictionary<string, object> { { "sce_stage_id", s.Key } });
			return new Dictionary<string, object> { { "stage_list_cnt", list.Count }, { "stage_list", list } };
		}

		// favo_char_no: the favourite character, 0 for none.
		object RegistFavoCharNo(Request r)
		{
			int no;
			if (!int.TryParse(r["favo_char_no"], NumberStyles.Integer, CultureInfo.InvariantCulture, out no) || no < 0) return Fail(400, "favo_char_no is a character number.");
			r.User.FavoCharNo = no;
			return new Dictionary<string, object> { { "favo_char_no", no } };
		}

		// The debug table refresh (csTestDataUpdate): res_data.cnt and res_data.row, the rows of a master table (data/documents/XML)
		// as the server's database holds them. Its two-column text tables (t_string, t_keyitems) have the columns a_strIdx and a_string.
		object TestGetRow(Request r)
		{
			string name = r["tablename"];
			if (name.Length == 0 || name.IndexOfAny(new[] { '/', '\\', '.' }) >= 0) return Fail(400, "tablename names no table.");
			var rows = new List<object>();
			foreach (Dictionary<string, string> row in MapTable(name))
			{
				var d = new Dictionary<string, object>();
				if (name == "t_string" || name == "t_keyitems")
				{
					var cols = new List<string>(row.Values);
					d["a_strIdx"] = cols.Count > 0 ? cols[0] : "";
					d["a_string"] = cols.Count > 1 ? cols[1] : "";
				}
				else
					foreach (KeyValuePair<string, string> c in row) d[c.Key] = c.Value;
				rows.Add(d);
			}
			return new Dictionary<string, object> { { "cnt", rows.Count }, { "row", rows } };
		}

		// A tutorial step's action done: recorded once; the reply carries the user's HP and coins.
		object ClearTutorialStep(Request r)
		{
			if (r["tutorial_master_id"].Length == 0) return Fail(400, "tutorial_master_id is missing.");
			if (!r.User.ClearedTutorialSteps.Contains(r["tutorial_master_id"])) r.User.ClearedTutorialSteps.Add(r["tutorial_master_id"]);
			return UserState(r.User);
		}
	}
}
