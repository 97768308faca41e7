/// <summary>
/// サマトリーの所持アイテム情報
/// </summary>
public class ItemInfoSumatori : ItemInfo
{
    private int ticket;

    private int point;

    public int Ticket
    {
        get { return this.ticket; }
        // Negative values are clamped to zero, so setting 2 - 5 stores 0 rather than -3.
        set
        {
            this.ticket = value;
            if (this.ticket < 0)
            {
                this.ticket = 0;
            }
        }
    }
    public int Point
    {
        get { return this.point; }
        // Clamped the same way as Ticket, so Point never reads below zero.
        set
        {
            this.point = value;
            if (this.point < 0)
            {
                this.point = 0;
            }
        }
    }

    public override void clearData()
    {
        base.clearData();

        this.ticket = 0;
        this.point = 0;
    }
}
