/// <summary>
/// Returns to the previous scene when the page signals that the staff roll has finished; without
/// ObjectPage, nothing is hooked.
/// </summary>
public class csStaffRoll : csSceneBase
{
    private csStaffRollPage _staffRollPage;

    protected override void Start()
    {
        base.Start();

        if (null != ObjectPage)
        {
            _staffRollPage = ObjectPage.GetComponent<csStaffRollPage>();
            _staffRollPage.evActionFinishStaffRoll += (staffRollPage) =>
	            {
		            C.GM().MovePrevScene();
	            };
		}
    }
}
