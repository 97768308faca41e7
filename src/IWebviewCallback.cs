/// <summary>
/// Receiver of the web view's reports: callback when a page has loaded (the message is its URL),
/// callbackError when it could not be shown.
/// </summary>
public interface IWebviewCallback
{
	void callback(string message);
	void callbackError(string message);
}
