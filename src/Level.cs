/*
 * Serializable level settings; Joystick reads blood as the cap for gameplay blood.
 */
using UnityEngine;
[System.Serializable]
public class Level 
{
    public string iD;
    public int level;
    public int blood;
    public float time;
    public string enemy;
    public int timeDelayCard;
}
