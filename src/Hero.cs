/*
 * Sets a hero's stats through loadHero, then attacks from Update while the run plays. Each attack
 * counts time up to the period, picks the closest living enemy within distance of the loaded
 * position, and drops a bullet on it whose Boom deals the hero's damage. Each shot uses one
 * bullet, and at zero bullets the hero destroys itself.
 */
using UnityEngine;

/// <summary>
/// A hero in a fight slot: once each attack period it bombs the nearest living enemy in range and
/// spends a bullet; with none left it is destroyed and its slot is free again.
/// </summary>
public class Hero : MonoBehaviour
{
    private string iD;
    private int level;
    private int lifeTime;
    private int dame;
    private float speedAttack;
    private float distance;
    private Vector2 position;
    private float time;
    private bool run;

    public void loadHero(string iD, int level, int bullets, int dame, float speedAttack, Vector2 position, float distance)
    {
        this.iD = iD;
        this.level = level;
        this.lifeTime = bullets;
        this.dame = dame;
        this.speedAttack = speedAttack;
        this.position = position;
        this.distance = distance;
        // Until loadHero runs, run is false and Update does nothing.
        time = 0;
        run = true;
    }

    void Update()
    {
        if (!run || !GameplayController.instance.play)
        {
            return;
        }
        time += Time.deltaTime;
        // Each attack-speed level (key 21) makes the period 3% shorter.
        if (time < speedAttack / (1 + GameplayController.instance.plusSpeedAttack))
        {
            return;
        }
        Enemy target = findEnemy();
        if (target != null)
        {
            // time resets only when a shot is fired, so with no enemy in range the hero fires as
            // soon as one enters.
            time = 0;
            shoot(target);
        }
    }

    private Enemy findEnemy()
    {
        Enemy target = null;
        // The search starts at the range, so farther enemies are skipped; on equal distances the
        // later enemy found wins.
        float best = distance;
        foreach (Enemy enemy in FindObjectsOfType<Enemy>())
        {
            // Distance is measured from the loaded position, not from the hero's transform.
            float d = Vector2.Distance(position, enemy.transform.position);
            if (!enemy.IsDie && d <= best)
            {
                best = d;
                target = enemy;
            }
        }
        return target;
    }

    private void shoot(Enemy target)
    {
        // VIP heroes index by level % 100, so level 101 picks bulletVipListPrefaps[1].
        GameObject prefab = iD.StartsWith("HeroVip") ? PrefapList.instance.bulletVipListPrefaps[level % 100] : PrefapList.instance.bulletListPrefaps[level];
        GameObject bullet = Instantiate(prefab, target.transform.position, Quaternion.identity);
        Boom boom = bullet.GetComponent<Boom>();
        boom.defaultBoom(dame, boom.radius);
        Destroy(bullet, 1f);
        lifeTime--;
        if (lifeTime <= 0)
        {
            run = false;
            Destroy(gameObject);
        }
    }

    public int Level { get => level; set => level = value; }
    public int LifeTime { get => lifeTime; set => lifeTime = value; }
    public int Dame { get => dame; set => dame = value; }
    public float SpeedAttack { get => speedAttack; set => speedAttack = value; }
    public float Distance { get => distance; set => distance = value; }
}
