/// <summary>
/// Holds three string fields that setSioriData overwrites together and clearData resets to empty
/// strings; both methods are virtual, so a subclass can extend either one.
/// </summary>
public class SioriData {
    public string sioriSceneIdx = string.Empty;
    public string sioriSelectInfo = string.Empty;
    public string sioriSelectLinks = string.Empty;

    public virtual void clearData() {
        this.sioriSceneIdx = string.Empty;
        this.sioriSelectInfo = string.Empty;
        this.sioriSelectLinks = string.Empty;
    }

    public virtual void setSioriData(string sioriIdx, string sioriSelectedInfo, string sioriSelectedLinks) {
        this.sioriSceneIdx = sioriIdx;
        this.sioriSelectInfo = sioriSelectedInfo;
        this.sioriSelectLinks = sioriSelectedLinks;
    }
}
