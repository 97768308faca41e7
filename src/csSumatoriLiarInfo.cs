/*
 * Plain data for one stage's liars; the constructor sets only the stage id, so liarItems stays
 * null until assigned.
 */
using System.Collections.Generic;

public class csSumatoriLiarInfo
{
	public string sceStageId;
	public List<Liar> liarItems;
	
	public csSumatoriLiarInfo(string sceStageId)
	{
		this.sceStageId = sceStageId;
	}

	public class Liar
	{
		public int charNo;
		public string cardChar;
		public string thumbChar;
		
		public Liar()
		{
		}
	}
}
