using UnityEngine;

/// <summary>
/// One row of the banner table. The type column is "Link" (content is a URL) or "Category" (opens
/// the category popup); any other value reads as Link.
/// </summary>
public class csBannerInfo
{
	public enum Type
	{
		Link,
		Category,
	}

	private string _bannerId;
	private string _state;
	private string _path;
	private string _platform;
	private Type _type;
	private string _detail;
	private string _releaseDate;
	private string _finishDate;

	public csBannerInfo(string bannerId, string state, string path, string platform, string type, string detail, string releaseDate, string finishDate)
	{
		_bannerId = bannerId;
		_state = state;
		_path = path;
		_platform = platform;
		try
		{
			_type = (Type)System.Enum.Parse(typeof(Type), type);
		}
		catch (System.ArgumentException)
		{
			_type = Type.Link;
		}
		_detail = detail;
		_releaseDate = releaseDate;
		_finishDate = finishDate;
	}

	public string BannerId { get { return _bannerId; } }
	public string State { get { return _state; } }
	public string Platform { get { return _platform; } }
	public Type BannerType { get { return _type; } }
	/// <summary>The link of a Link banner.</summary>
	public string Content { get { return _detail; } }
	/// <summary>The banner image, a documents-folder path.</summary>
	public string ImageName { get { return _path; } }
	public string ReleaseDate { get { return _releaseDate; } }
	public string FinishDate { get { return _finishDate; } }
}
