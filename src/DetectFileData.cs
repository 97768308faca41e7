/*
 * Holds one stage record with its prices, coin IDs and scenario list. Filestatus turns the
 * one-letter Status code into a DetectFileStatus. Both coin checks treat a null, empty or "-1" ID
 * as having no coin.
 */
using System;
using UnityEngine;

public class DetectFileData
{
	public string SceStageId;
	public string SceStageName;
	public string StageTitle;
	public string Thumbnail;
	public string Status;
	public string Price;
	public string CoinId;
	public string SalePrice;
	public string SaleCoinId;
	public string EndPrice;
	public string EndCoinId;
	public string LastPlayDate;
	public string NextType;
	public DetectScenarioData[] ScenarioList;
	public DetectFileStatus Filestatus()
	{
		DetectFileStatus result;
		// Status must be non-null, since CompareTo is called on it. Any letter other than U, R, Z
		// or C is logged as an error and treated as Unread.
		if (this.Status.CompareTo("U") == 0)
		{
			result = DetectFileStatus.Unread;
		}
		else if (this.Status.CompareTo("R") == 0)
		{
			result = DetectFileStatus.Reading;
		}
		else if (this.Status.CompareTo("Z") == 0)
		{
			result = DetectFileStatus.Done;
		}
		else if (this.Status.CompareTo("C") == 0)
		{
			result = DetectFileStatus.CommingSoon;
		}
		else
		{
			Debug.LogError("Unhandled Status: " + this.Status);
			result = DetectFileStatus.Unread;
		}
		return result;
	}
	public bool isHaveCoinId()
	{
		return !string.IsNullOrEmpty(this.CoinId) && !this.CoinId.Equals("-1");
	}
	public bool isHaveSaleCoinId()
	{
		return !string.IsNullOrEmpty(this.SaleCoinId) && !this.SaleCoinId.Equals("-1");
	}
}
