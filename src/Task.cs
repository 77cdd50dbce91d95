/*
 * Builds a task from server data, filling its static details from one of three sources chosen by
 * type. Daily and normal activities use the "Mission2" table, charge and consume events use the
 * player's MissionEvents, and all other types use the "Mission" table. A fixed set of entry ids
 * also picks a DalyType. The constructor then calls Update, which copies status, type, opcode and
 * progress until the task is EARNED. CalcCount turns progress into Count and may raise the status
 * to ACCOMPLISHED, and IsValid checks the current time against the task and prize windows.
 */
using System;
using System.Collections;
using UnityEngine;

public class Task{

	public int Id;
	public int EntryId;
	public TaskStatus Status;
	public bool Sent; // 是否已提交（防止连击）
	public TaskType Type;
	public AchivementType SubType;
	public int Count;
	public int CountMax;
	public string Name;
	public string Desc;
	public string Icon;
	
	public int RequestLevel;
	public int RequestVipLevel;
	public int StartTime;
	public int EndTime;
	public int PrizeStartTime;
	public int PrizeEndTime;
	public string OpCode;
	public int RequiredIndex = 0;	//achivement 对应的类型
	public Reward reward;
	public int Sequence;
	public DalyMissionType DalyType;

	private string[] info;

	public MissionEvent Mission;

	public Task(Hashtable data)
	{
		Id = (int)data["id"];
		EntryId = (int)data["taskId"];
		Type = (TaskType)(int)data["type"];
		if(Type == TaskType.DAILYACTIVITY || Type == TaskType.NORMALACTIVITY)
		{
			info = DataBase.SelectWhere("Mission2", EntryId);
			CountMax = int.Parse(info[11]);
			Name = info[1];
			Desc = info[2];
			Icon = string.Empty;
			RequestLevel = int.Parse(info[7]);
			RequestVipLevel = int.Parse(info[8]);
			SubType = (AchivementType)int.Parse(info[10]);
			StartTime = int.Parse(info[15]);
			EndTime = int.Parse(info[16]);
			reward = new Reward((ItemType)int.Parse(info[12]), int.Parse(info[13]), int.Parse(info[14]));
		}else if(Type == TaskType.ADDCHARGE || Type == TaskType.ADDCONSUME || Type == TaskType.SINGLEMAXCHARGE){
			// If the event is not in MissionEvents, every detail field keeps its default,
			// including a null reward and a CountMax of 0.
			if(Global.Player.MissionEvents.ContainsKey(EntryId)){
				MissionEvent missionEvent = Global.Player.MissionEvents[EntryId];
				Mission = missionEvent;
				CountMax = missionEvent.count;
				Name = missionEvent.name;
				Desc = missionEvent.desc;
				Icon = string.Empty;
				RequestLevel = missionEvent.levelLimit;
				RequestVipLevel = missionEvent.vipLevelLimit;
				StartTime = missionEvent.startTime;
				EndTime = missionEvent.endTime;
				PrizeStartTime = missionEvent.pstartTime;
				PrizeEndTime = missionEvent.pendTime;
				reward = new Reward((ItemType)missionEvent.prizeType, missionEvent.prizeItemId, missionEvent.prizeNum);
			}
		}else{
			info = DataBase.SelectWhere("Mission", EntryId);
			if(CountMax!=1)
				CountMax = int.Parse(info[7]);
			Name = info[2];
			Desc = info[3];
			Icon = info[8];
			RequestLevel = int.Parse(info[11]);
			RequestVipLevel = int.Parse(info[12]);
			SubType = (AchivementType)(int.Parse(info[10]));
			StartTime = 0;
			EndTime = 0;
			reward = new Reward((ItemType)int.Parse(info[16]), int.Parse(info[17]), int.Parse(info[18]));
			Sequence = int.Parse(info[4]);
		}
		// Ids outside these cases leave DalyType at its default.
		switch(EntryId)
		{
		case 1:
			DalyType = DalyMissionType.DALY_AREN;
			break;
		case 2:
			DalyType = DalyMissionType.DALY_ORE;
			break;
		case 3:
			DalyType = DalyMissionType.DALY_ACTIVITY;
			break;
		case 4:
			DalyType = DalyMissionType.DALY_FRIEND_BOSS;
			break;
		case 1060:
			DalyType = DalyMissionType.DALY_DUNGEON;
			break;
		case 1094:
			DalyType = DalyMissionType.DALY_SYNTHESIS;
			break;
		}

		// Update runs after the details are loaded so that CalcCount compares progress against the
		// CountMax set above.
		Update(data);
	}

	public bool IsValid{
		get{
			int now = Now.Seconds;
			Debug.Log(now + " " + StartTime + " " +EndTime);
			// With no prize window, only StartTime..EndTime counts, and both ends are inclusive.
			// Otherwise either window is enough: start 100, end 200 and prize 200..300 make the
			// task valid at 250.
			if(PrizeStartTime == 0 && PrizeEndTime == 0){
				return now >= StartTime && now <= EndTime;
			}else{
				return (now >= StartTime && now <= EndTime) || (now >= PrizeStartTime && now <= PrizeEndTime);
			}
		}
	}

	/// <summary>
	/// 判断单笔任务是否需要显示
	/// </summary>
	public bool CanSingleShow{
		get{
			if(Type == TaskType.GROWFUND || Type == TaskType.ADDCHARGE || Type == TaskType.ADDCONSUME || Type == TaskType.SINGLEMAXCHARGE){
				return false;
			}
			return true;
		}
	}

	public void Update(Hashtable data)
	{
		// Once a task is EARNED, later server data is ignored entirely, so its status, type and
		// count stop changing.
		if(Status != TaskStatus.EARNED)
		{
			Status = (TaskStatus)(int)data["status"];
			Type = (TaskType)(int)data["type"];
			OpCode = (string)data["optCode"];
			CalcCount(data["cnum"], data);
		}
	}

	/// <summary>
	/// An int is taken as the count itself. Any other value is cast to a list of indices: Count is
	/// 1 when RequiredIndex (read from "num" when data is given) is in the list and 0 otherwise,
	/// and CountMax becomes 1. For example, [2,5] with num 5 gives 1/1, and a null list gives 0/1.
	/// </summary>
	public void CalcCount(object obj, Hashtable data)
	{
		if(obj is int)
			Count = (int)obj;
		else
		{
			ArrayList cnums = (ArrayList)obj;
			if(data != null)
				HashUtil.TryGetValue(data, "num", ref RequiredIndex);
			if(cnums!=null && cnums.IndexOf(RequiredIndex)>= 0)
				Count = 1;
			else
				Count = 0;
			CountMax = 1;
		}
		// Reaching CountMax marks the task ACCOMPLISHED unless it is EARNED; dropping below
		// CountMax later does not undo this.
		if(Count >= CountMax && Status != TaskStatus.EARNED)
			Status = TaskStatus.ACCOMPLISHED;
	}

	/// <summary>
	/// No data is passed here, so RequiredIndex keeps its previous value.
	/// </summary>
	public void CalcCount(object obj)
	{
		CalcCount(obj, null);
	}

}
