/*
 * Holds one assistant entry, which keeps its AssistantType and may point to a friend, boss,
 * mission, seller or chip report. Sort order comes from the Assistant table, and CompareTo ranks
 * first by that order and then by mission Sequence.
 */
using System;
using UnityEngine;

public class Assistant : IComparable
{
    public AssistantType type;
    public Friend friend;
    public FriendBoss boss;
    public Task mission;
    public Seller seller;
    public ChipReport chipReport;

    public int order;

    public Assistant(AssistantType type)
    {
        this.type = type;
        // Column 3 of the Assistant row keyed by the enum value, or 0 when no such row exists.
        this.order = DataBase.SelectWhereInt("Assistant", 3, (int)type);
    }

    public int CompareTo(object target)
    {
        Assistant assistant = (Assistant)target;
        if (this.order < assistant.order)
        {
            return -1;
        }
        else if (this.order > assistant.order)
        {
            return 1;
        }
        else if (this.mission != null && assistant.mission != null)
        {
            if (this.mission.Sequence < assistant.mission.Sequence)
            {
                return -1;
            }
            else if (this.mission.Sequence > assistant.mission.Sequence)
            {
                return 1;
            }
        }
        return 0;
    }
}
