using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Daily missions (progress by type, restarted each date) and mission groups (tiers of a lasting
/// progress). A mission reached pays its Value in diamonds once.
/// </summary>
public class MissionController : MonoBehaviour
{
    public static MissionController instance;
    public string[] keyGroupMission = Enumerable.Range(0, 8).Select(i => "GroupMission" + i).ToArray();
    public string[] keyProcessGroupMission = Enumerable.Range(0, 8).Select(i => "ProcessGroupMission" + i).ToArray();
    private const string keyDate = "DailyMissionDate";
    // Type 3 runs, 6 shop buys, 8 spins, 9 watched videos.
    private const string dailyJson = """
        [
        {"ID":"0","Name":"Play 3 games","Count":3,"Value":10,"Type":3},
        {"ID":"1","Name":"Buy 3 times in the shop","Count":3,"Value":10,"Type":6},
        {"ID":"2","Name":"Spin the wheel 3 times","Count":3,"Value":10,"Type":8},
        {"ID":"3","Name":"Watch 2 videos","Count":2,"Value":15,"Type":9}
        ]
        """;
    // ID is the group number: 1 runs, 4 best card level (1-based), 6 best score, 7 enemies killed.
    private const string groupJson = """
        [
        {"ID":"1","Name":"Play games","Level":[{"Count":5,"Value":10,"Type":1},{"Count":20,"Value":20,"Type":1},{"Count":100,"Value":50,"Type":1}]},
        {"ID":"4","Name":"Make a card","Level":[{"Count":5,"Value":10,"Type":4},{"Count":10,"Value":30,"Type":4},{"Count":15,"Value":100,"Type":4}]},
        {"ID":"6","Name":"Score","Level":[{"Count":1000,"Value":10,"Type":6},{"Count":10000,"Value":30,"Type":6},{"Count":100000,"Value":100,"Type":6}]},
        {"ID":"7","Name":"Kill enemies","Level":[{"Count":50,"Value":10,"Type":7},{"Count":500,"Value":30,"Type":7},{"Count":5000,"Value":100,"Type":7}]}
        ]
        """;
    private List<DailyMission> dailyMission = new List<DailyMission>();
    private List<GroupMission>[] groupMission = new List<GroupMission>[8];
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        for (int i = 0, n = SimpleJSON.JSONNode.Parse(dailyJson).Count; i < n; i++)
        {
            dailyMission.Add(new DailyMission().convertDailyMission(dailyJson, i));
        }
        for (int i = 0, n = SimpleJSON.JSONNode.Parse(groupJson).Count; i < n; i++)
        {
            List<GroupMission> list = new GroupMission().convertGroupMission(groupJson, i);
            groupMission[int.Parse(list[0].iD)] = list;
        }
    }
    public int getKey(string key, int value)
    {
        return PlayerPrefs.GetInt(key, value);
    }
    public void eventGroupMission(int i, int n)
    {
        setEventGroupMission(i, getKey(keyProcessGroupMission[i], 0) + n);
    }
    /// <summary>
    /// Progress reaching the current tier's Count pays it and stores that Count in keyGroupMission[i],
    /// so convertGroupMission moves on to the next tier; the last tier pays once.
    /// </summary>
    public void setEventGroupMission(int i, int value)
    {
        PlayerPrefs.SetInt(keyProcessGroupMission[i], value);
        GroupMission mission = new GroupMission().convertGroupMission(groupMission[i], i);
        while (value >= mission.count && getKey(keyGroupMission[i], 0) < mission.count)
        {
            PlayerPrefs.SetInt(keyGroupMission[i], mission.count);
            pay(mission.name + " " + mission.count, mission.value);
            mission = new GroupMission().convertGroupMission(groupMission[i], i);
        }
    }
    /// <summary>
    /// Adds n to today's progress of each daily mission of that type; it pays when it first reaches Count.
    /// </summary>
    public void eventDailyMission(int type, int n)
    {
        // RealTime sets its date a second after the start.
        string date = string.IsNullOrEmpty(RealTime.instance.date) ? System.DateTime.Now.ToString("dd:MM:yyyy") : RealTime.instance.date;
        if (date != PlayerPrefs.GetString(keyDate, ""))
        {
            PlayerPrefs.SetString(keyDate, date);
            foreach (DailyMission mission in dailyMission)
            {
                PlayerPrefs.DeleteKey("DailyMission" + mission.iD);
            }
        }
        foreach (DailyMission mission in dailyMission.Where(m => m.type == type))
        {
            int process = getKey("DailyMission" + mission.iD, 0);
            PlayerPrefs.SetInt("DailyMission" + mission.iD, process + n);
            if (process < mission.count && process + n >= mission.count)
            {
                pay(mission.name, mission.value);
            }
        }
    }
    private void pay(string name, int value)
    {
        SaveGame.instance.setDiamond(value);
        UIController.instance.setNotication("Mission done: " + name + "! +" + value + " diamonds", 3);
    }
}
