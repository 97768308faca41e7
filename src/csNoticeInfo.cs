/*
 * Holds one notice record built from raw strings. The type letter is mapped onto NoticeTypes and
 * the received flag is parsed from text. The constructor just forwards to Init, so an existing
 * object can be refilled with a new record. setReceived later changes the received flag without
 * touching the other fields.
 */
using UnityEngine;
using System;

public class csNoticeInfo {
	public enum NoticeTypes{
		N,
		U,
		C,
		I,
		R,
		W,
		X
	}

	private const string kKEY_NOTICETPYE_N = "N";
	private const string kKEY_NOTICETPYE_U = "U";
	private const string kKEY_NOTICETPYE_C = "C";
	private const string kKEY_NOTICETPYE_I = "I";
	private const string kKEY_NOTICETYPE_W = "W";
	private const string kKEY_NOTICETYPE_R = "R";
	private const string kKEY_NOTICETYPE_X = "X";

	#region Member Variables
	private string _nIdx = string.Empty;
	private NoticeTypes _noticeType;
	private string _title = string.Empty;
	private string _content = string.Empty;
	private string _itemId = string.Empty;
	private string _registDate = string.Empty;
	private bool _isReceived;
	#endregion Member Variables


	#region Properties
	public string NIdx { 
		get { return _nIdx; }
	}

	public NoticeTypes NoticeType {
		get { return _noticeType; }
	}

	public string Title {
		get { return _title; }
	}

	public string Content {
		get { return _content; }
	}

	public string ItemId { 
		get{ return _itemId; }
	}

	public bool IsReceived { 
		get { return _isReceived; }
	}

	public string RegistDate {
		get { return _registDate; }
	}

	/// <summary>
	/// Joins the type name, title and content with colons; type W, title "A" and content "B" give
	/// "W:A:B".
	/// </summary>
	public string Description {
		get{ 
			return NoticeType.ToString () + ":" + _title + ":" + _content; 
		}
	}

	#endregion Properties


	#region Methods
	public csNoticeInfo (string nIdx, string noticeType, string title, string content, string itemId, string isReceived, string registdate) {
		Init (nIdx, noticeType, title, content, itemId, isReceived, registdate);
	}

	public void Init(string nIdx, string noticeType, string title, string content, string itemId, string isReceived, string registdate) {
		_nIdx = nIdx;
		_noticeType = getNoticeTypeFromString (noticeType);
		_title = title;
		_content = content;
		_itemId = itemId;
		// Only the exact, case-sensitive "Y" counts as received; "y", "N" or empty give false, and
		// a null string throws.
		_isReceived = isReceived.Equals ("Y");
		_registDate = registdate;
	}

	/// <summary>
	/// Matches the letter exactly against the key constants; anything unmatched, such as lowercase
	/// "u", empty or null, leaves the default N.
	/// </summary>
	private NoticeTypes getNoticeTypeFromString (string noticeType) {
		NoticeTypes ret = NoticeTypes.N;

		switch (noticeType) {
		case kKEY_NOTICETPYE_N:
			ret = NoticeTypes.N;
			break;

		case kKEY_NOTICETPYE_U:
			ret = NoticeTypes.U;
			break;

		case kKEY_NOTICETPYE_C:
			ret = NoticeTypes.C;
			break;

		case kKEY_NOTICETPYE_I:
			ret = NoticeTypes.I;
			break;

		case kKEY_NOTICETYPE_W:
			ret = NoticeTypes.W;
			break;

		case kKEY_NOTICETYPE_R:
			ret = NoticeTypes.R;
			break;

		case kKEY_NOTICETYPE_X:
			ret = NoticeTypes.X;
			break;
		}

		return ret;
	}

	/// <summary>
	/// Changes only the received state; the other fields keep what Init set.
	/// </summary>
	public void setReceived(bool flag) {
		_isReceived = flag;
	}
	#endregion Methods
}
