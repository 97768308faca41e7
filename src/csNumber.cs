/*
 * Shows a value from 0 to 99 using one or two sprites. Each sprite name is strDefault followed by
 * a two-digit number, and each digit is offset by nMinNumber.
 */
using UnityEngine;

public class csNumber : MonoBehaviour {

	[SerializeField]
	private UISprite spriteF;
	[SerializeField]
	private UISprite spriteS;

	[SerializeField]
	private string strDefault;

	[SerializeField]
	private int nMinNumber = 0;

	private int _num = 10;
	public int Num
	{
		set
		{
			this._num = value;
			//2桁以下.
			if(this._num < 0)
			{
				// The negative value is still stored, but the sprites keep what they last showed.
				// Values of 100 or more are likewise only logged.
				Debug.Log("error _num < 0");
				return;
			}
			else if(this._num < 10)
			{
				//1桁.
				this.spriteF.gameObject.SetActive(false);
				// For one digit, the tens sprite is hidden and the ones sprite is centred. With
				// nMinNumber 0, a value of 7 selects strDefault + "07".
				this.spriteS.transform.localPosition = Vector3.zero;
				string strNum = string.Empty;
				int num = nMinNumber + this._num;

				if (num < 10)
				{
					strNum = "0" + num;
				}
				else
				{
					strNum = "" + num;
				}

				this.spriteS.spriteName = this.strDefault + strNum;
			}
			else if(this._num >= 10 && this._num < 100)
			{
				//2桁.
				this.spriteF.transform.localPosition = new Vector3(-22.0f, 0.0f, 0.0f);
				// Two digits sit 22 units either side of centre. A value of 42 names the left
				// sprite strDefault + "04" and the right one strDefault + "02", or "14" and "12"
				// when nMinNumber is 10.
				this.spriteS.transform.localPosition = new Vector3(22.0f, 0.0f, 0.0f);
				this.spriteF.gameObject.SetActive(true);
				string strNum = string.Empty;
				int num = nMinNumber + (this._num/ 10);

				if (num < 10)
				{
					strNum = "0" + num;
				}
				else
				{
					strNum = "" + num;
				}

				this.spriteF.spriteName = this.strDefault + strNum;

				num = nMinNumber + (this._num % 10);
				if (num < 10)
				{
					strNum = "0" + num;
				}
				else
				{
					strNum = "" + num;
				}
				this.spriteS.spriteName = this.strDefault + strNum;
			}
			else
			{
				//ここには来ないはず.
				Debug.Log("error _num >= 100");
			}
		}
	}
}
