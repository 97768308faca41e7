/// <summary>
/// Story data for the thief project that adds a stage row count and a current row count, both set
/// together by SetProgressRowCount.
/// </summary>
public class csStoryDatasThief : csStoryDatas
{
    private string _stageId;
    private int _stageRowCnt;
    private int _currentRowCnt;

    public csStoryDatasThief()
    {
    }

    public int StageRowCnt { get { return _stageRowCnt; } }

    public int CurrentRowCnt { get { return _currentRowCnt; } }

    public void SetProgressRowCount(int stageRowCnt, int currentRowCnt)
    {
        _stageRowCnt = stageRowCnt;
        _currentRowCnt = currentRowCnt;
    }
}
