/*
 * Keeps a machine's anger pips positioned over its head bone on screen. LoadActorUI must run
 * before the Ranger methods because it finds the gongs and bians groups, loads the seven-pip
 * attack set and caches the UI camera. RangerAttack and RangerDeform switch between the seven-pip
 * and three-pip sets based on anger's length, then light the first count pips.
 */
using UnityEngine;

public class UIMachine : MonoBehaviour
{
	public int camp;

	private GameObject[] anger;

	private GameObject gong;

	private GameObject bian;

	private Transform gongs;

	private Transform bians;

	private Camera uiCamera;

	private bool isEmpty = true;

	private Transform machineHead
	{
		get
		{
			if (BattleGlobe.GetInstance().GetCampMachineActorBattle(camp) == null)
			{
				return null;
			}
			if (BattleGlobe.GetInstance().GetCampMachineActorBattle(camp).Model == null)
			{
				return null;
			}
			return BattleGlobe.GetInstance().GetCampMachineActorBattle(camp).Model.transform.Find("Machine0head");
		}
	}

	public bool IsEmpty
	{
		get
		{
			return isEmpty;
		}
		// Any assignment, even false, clears the cached pips and groups, which is why LoadActorUI
		// sets it before reloading them.
		set
		{
			isEmpty = value;
			anger = null;
			gong = null;
			bian = null;
			gongs = null;
			bians = null;
		}
	}

	public void LoadActorUI()
	{
		IsEmpty = false;
		gongs = Function.GetChindrenTransform("gongs", base.transform);
		bians = Function.GetChindrenTransform("bians", base.transform);
		loadGong();
		uiCamera = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
	}

	private void loadBians()
	{
		gongs.gameObject.SetActive(false);
		bians.gameObject.SetActive(true);
		anger = new GameObject[3];
		Transform angerRoot = Function.GetChindrenTransform("anger", bians);
		for (int i = 0; i < anger.Length; i++)
		{
			Transform angerChild = Function.GetChindrenTransform(i + string.Empty, angerRoot);
			anger[i] = angerChild.gameObject;
			anger[i].SetActive(false);
		}
	}

	private void loadGong()
	{
		bians.gameObject.SetActive(false);
		gongs.gameObject.SetActive(true);
		anger = new GameObject[7];
		Transform angerRoot = Function.GetChindrenTransform("anger", gongs);
		for (int i = 0; i < anger.Length; i++)
		{
			Transform angerChild = Function.GetChindrenTransform(i + string.Empty, angerRoot);
			anger[i] = angerChild.gameObject;
			anger[i].SetActive(false);
		}
	}

	public void Reset()
	{
		RangerAttack(BattleGlobe.GetInstance().playerMachineAttackCount);
	}

	public void RangerDeform(int count)
	{
		if (anger.Length != 3)
		{
			loadBians();
		}
		Ranger(count);
	}

	public void RangerAttack(int count)
	{
		if (anger.Length != 7)
		{
			loadGong();
		}
		Ranger(count);
	}

	/// <summary>
	/// Lights the pips below count. A count of 0 hides all pips, and larger counts light every pip;
	/// for example, count 4 on the three-pip set lights three.
	/// </summary>
	private void Ranger(int count)
	{
		for (int i = 0; i < anger.Length; i++)
		{
			if (i < count)
			{
				anger[i].SetActive(true);
			}
			else
			{
				anger[i].SetActive(false);
			}
		}
	}

	public void SetEnableBlood(bool isShow)
	{
		base.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// LateUpdate runs after animation has moved the head, so the pips follow it each frame. With
	/// no machine or model, the position is left unchanged.
	/// </summary>
	private void LateUpdate()
	{
		if (machineHead != null)
		{
			base.transform.position = Function.WorldPointToUIPoint(machineHead.position);
		}
	}
}
