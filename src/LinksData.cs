/// <summary>
/// Plain data holders for a selectable link, with its display text, type and correctness flag, and
/// for a link that was chosen.
/// </summary>
public class SelectData {
    public string localId;
    public string masterId;
    public string link;
    public string text;
    public string type;
    public bool isCorrect;
}

public class SelectedData {
    public string localId;
    public string link ;
}
