/// <summary>
/// Serializable holder of the five stats Hero keeps (level, lifeTime, dame, speedAttack, distance),
/// set by the constructor and changeable through the property setters.
/// </summary>
[System.Serializable]
public class HeroData
{
    private int level;
    private int lifeTime;
    private int dame;
    private float speedAttack;
    private float distance;
    public HeroData(int level, int lifeTime, int dame, float speedAttack, float distance)
    {
        this.level = level;
        this.lifeTime = lifeTime;
        this.dame = dame;
        this.speedAttack = speedAttack;
        this.distance = distance;
    }
    public int Level { get => level; set => level = value; }
    public int LifeTime { get => lifeTime; set => lifeTime = value; }
    public int Dame { get => dame; set => dame = value; }
    public float SpeedAttack { get => speedAttack; set => speedAttack = value; }
    public float Distance { get => distance; set => distance = value; }
}
