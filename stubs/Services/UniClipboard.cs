// Stands in for UniClipboard (the device clipboard): the text is kept in memory.
public static class UniClipboard
{
	static string text = string.Empty;

	public static void SetText(string str)
	{
		text = str;
	}

	public static string GetText()
	{
		return text;
	}
}
