/*
 * Holds leveled mission records and converts between JSON and the level the player is currently
 * on. The string overload expands one JSON mission into a list with one GroupMission per entry of
 * its "Level" array. The list overload then picks the current level from that list, using the
 * progress value that MissionController stores under the key for mission i.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class GroupMission
{
    public string iD;
    public string name;
    public int level;
    public int count;
    public int value;
    public int type;
    public GroupMission() { }
    public GroupMission(string iD, string name, int count, int value, int type, int level)
    {
        this.iD = iD;
        this.name = name;
        this.count = count;
        this.value = value;
        this.type = type;
        this.level = level;
    }
    public GroupMission convertGroupMission(List<GroupMission> list, int i)
    {
        GroupMission a = new GroupMission();
        bool check = false;
        // Stored progress for group mission i, with 0 when nothing has been saved yet.
        int key = MissionController.instance.getKey(MissionController.instance.keyGroupMission[i], 0);
        // Takes the first level whose target count is still above the progress. With counts 5, 10,
        // 20 and progress 7, the level with count 10 is chosen.
        for (int k = 0; k < list.Count; k++)
        {
            if (list[k].count > key)
            {
                a = new GroupMission(list[k].iD, list[k].name, list[k].count, list[k].value, list[k].type, list[k].level);
                check = true;
                break;
            }
        }
        // When every target is already reached (progress 25 in the example), the last level is
        // returned. An empty list reaches list[-1] here and throws.
        if (!check)
        {
            int p = list.Count - 1;
            a = new GroupMission(list[p].iD, list[p].name, list[p].count, list[p].value, list[p].type, list[p].level);
        }
        return a;
    }
    public List<GroupMission> convertGroupMission(string s, int i)
    {
        List<GroupMission> list = new List<GroupMission>();
        JSONNode Json = JSONNode.Parse(s)[i];
        for (int j = 0; j < Json["Level"].Count; j++)
        {
            // Every level shares the mission's ID and Name. The list index j becomes the level
            // number, so the list order follows the JSON "Level" array.
            list.Add(new GroupMission(Json["ID"], Json["Name"], Json["Level"][j]["Count"].AsInt, Json["Level"][j]["Value"].AsInt, Json["Level"][j]["Type"].AsInt, j));
        }
        return list;
    }
}
