/*
 * Holds one daily mission record (ID, name, count, value, type) and builds it from one element of
 * a JSON array string.
 */
using UnityEngine;
using SimpleJSON;
public class DailyMission
{
    public string iD;
    public string name;
    public int count;
    public int value;
    public int type;
    public DailyMission() { }
    public DailyMission(string iD, string name, int count, int value, int type)
    {
        this.iD = iD;
        this.name = name;
        this.count = count;
        this.value = value;
        this.type = type;
    }
    public DailyMission convertDailyMission(string s, int i)
    {
        // Parses the whole string and takes array element i; convertDailyMission never reads this
        // instance, so it can be called on an empty DailyMission used only as a factory.
        JSONNode Json = JSONNode.Parse(s)[i];
        DailyMission a = new DailyMission(Json["ID"], Json["Name"], Json["Count"].AsInt, Json["Value"].AsInt, Json["Type"].AsInt);
        return a;
    }
}
