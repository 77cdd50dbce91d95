/*
 * Shows one of three player resources as a count label and, while it is below its maximum,
 * alternates that label with a countdown to the next refill. Init must supply the labels and the
 * type before Start runs. Start begins the label swap cycle and a one-second interval that keeps a
 * visible countdown current, and OnDestroy cancels both tasks.
 */
using UnityEngine;

public class Timetxt : MonoBehaviour
{
	public enum TimeType
	{
		ENERGY,
		MAGICKA,
		PK,
	}

	/// <summary>
	/// Display times in milliseconds: the count stays up for TIME1 and the countdown for TIME2.
	/// </summary>
	const int TIME1 = 5000;
	const int TIME2 = 1500;
	/// <summary>
	/// Delay for the next RunTimer step; it starts at zero, so the first step is scheduled with no
	/// delay.
	/// </summary>
	private int time = 0;
	private UILabel txt;
	private UILabel txtTime;
	int TaskId1;
	int TaskId2;
	TimeType mType;
	
	Color colorNormal;
	Color colorDisabled;
	
	/// <summary>
	/// Minimum amount at which the count shows colorNormal; -1 leaves the label color unchanged.
	/// </summary>
	int cost;

	private string strFormat = "";

	void Start ()
	{
		RunTimer ();
		TaskManager.Remove (ref TaskId2);
		TaskId2 = TaskManager.Interval (TimeHandler, 1000);
	}

	public void Init (UILabel txt, UILabel txtTime, TimeType type, Color colorNormal, Color colorDisabled, int cost = -1, string strformat = "{0}/{1}")
	{
		this.txt = txt;
		this.txtTime = txtTime;
		mType = type;

		this.colorNormal = colorNormal;
		this.colorDisabled = colorDisabled;
		this.cost = cost;

		strFormat = strformat;

		RefreshTxt ();
		// The countdown label first shows the raw modification timer value until a timer step
		// replaces it.
		this.txtTime.text = GetModifyTime ().ToString ();
	}

	public void Init (UILabel txt, UILabel txtTime, TimeType type, int cost, string strformat)
	{
		Init (txt, txtTime, type, new Color32 (251, 244, 57, 255), new Color32 (192, 22, 0, 255), cost, strformat);
	}

	public void Init (UILabel txt, UILabel txtTime, TimeType type)
	{
		Init (txt, txtTime, type, new Color32 (251, 244, 57, 255), new Color32 (192, 22, 0, 255));
	}


	public void RefreshTxt ()
	{
		if (txt != null) {
			int prop = 0;
			int propMax = 0;
			GetAllProp (ref prop, ref propMax);
			txt.text = string.Format (strFormat, prop, propMax);
			SetTxtColor ();
		}
	}
	
	void OnDestroy()
	{
			TaskManager.Remove (ref TaskId1);
			TaskManager.Remove (ref TaskId2);

	}
	
	/// <summary>
	/// While the amount is below its maximum, each step reschedules itself and flips the labels:
	/// with the count visible, the countdown shows for 1.5 s; otherwise the count shows for 5 s. At
	/// or above the maximum, the count is shown and no further step is scheduled.
	/// </summary>
	void RunTimer ()
	{
		TaskManager.Remove (ref TaskId1);
		TaskId1 = TaskManager.Timeout (() => {
			int prop = 0;
			int propMax = 0;
			GetAllProp (ref prop, ref propMax);
			if (prop < propMax)
			{
				if (NGUITools.GetActive (txt.gameObject))
				{					
					time = TIME2;
					NGUITools.SetActiveSelf (txt.gameObject, false);
					NGUITools.SetActiveSelf (txtTime.gameObject, true);
					txtTime.text = TimeConverter.ConvertToTimeDuration (RestTime, false);
					RunTimer ();
				} else 
				{
					time = TIME1;
					NGUITools.SetActiveSelf (txt.gameObject, true);
					SetTxtColor ();
					NGUITools.SetActiveSelf (txtTime.gameObject, false);
					RunTimer ();
				}
			} else
			{
				time = TIME2;
				NGUITools.SetActiveSelf (txt.gameObject, true);
				NGUITools.SetActiveSelf (txtTime.gameObject, false);
			}
		}, time);
	}
	
	void GetAllProp (ref int prop, ref int propMax)
	{
		switch (mType) {
		case TimeType.ENERGY :
			prop = Global.Player.Energy;
			propMax = Global.Player.EnergyMax;
			break;
		case TimeType.MAGICKA :
			prop = Global.Player.BossEnergy;
			propMax = Global.Player.BossEnergyMax;
			break;
		case TimeType.PK :
			prop = Global.Player.PKEnergy;
			propMax = Global.Player.PKEnergyMax;
			break;
		}
	}

	void GetProp (ref int prop)
	{
		switch (mType) {
		case TimeType.ENERGY :
			prop = Global.Player.Energy;
			break;
		case TimeType.MAGICKA :
			prop = Global.Player.BossEnergy;
			break;
		case TimeType.PK :
			prop = Global.Player.PKEnergy;
			break;
		}
	}

	int GetModifyTime ()
	{
		int modifyTime = 0;
		switch (mType) {
		case TimeType.ENERGY :
			modifyTime = Global.Player.EnergyModifyTimer;
			break;
		case TimeType.MAGICKA :
			modifyTime = Global.Player.BossEnergyModifyTimer;
			break;
		case TimeType.PK :
			modifyTime = Global.Player.PKEnergyModifyTimer;
			break;
		}
		return modifyTime;
	}

	void TimeHandler ()
	{
		int prop = 0;
		int propMax = 0;
		GetAllProp (ref prop, ref propMax);
		if (prop < propMax && NGUITools.GetActive (txtTime.gameObject)) {
			txtTime.text = TimeConverter.ConvertToTimeDuration (RestTime, false);
		}
	}

	int RestTime {
		get {
			// Seconds until the next refill in a 300-second cycle: 120 s since the last change
			// gives 300 - 120 = 180, and 300 s or more gives 0.
			int interval = Now.Seconds - GetModifyTime ();
			int num = (interval / (60 * 5));
			if (num > 0) {
				return 0;
			} else {
				return 300 - interval % (60 * 5);
			}
		}
	}

	void SetTxtColor ()
	{
		if (cost == -1) {
			return;
		}

		int prop = 0;
		GetProp (ref prop);
		// With cost 6, an amount of 5 gets colorDisabled and an amount of 6 gets colorNormal.
		if (prop >= cost) {
			txt.color = colorNormal;
		} else {
			txt.color = colorDisabled;
		}
	}


}
