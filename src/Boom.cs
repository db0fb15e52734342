/*
 * Deals one-time area damage. defaultBoom stores the damage and radius, then starts a coroutine.
 * After 0.05 s the coroutine plays the blast sound and hurts every collider tagged Enemy inside
 * the radius on the chosen layers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Boom : MonoBehaviour
{
    public Rigidbody2D body;
    public int dame;
    public float radius;
    public LayerMask layer;
    void Awake()
    {
        body = GetComponent<Rigidbody2D>();

    }

    void Start()
    {
    }

    public void defaultBoom(int dame, float radius)
    {
        this.dame = dame;
        this.radius = radius;
        StartCoroutine(circleCast());
    }
    public IEnumerator circleCast()
    {
        yield return new WaitForSeconds(0.05f);
        // With a zero direction and zero distance, CircleCastAll acts as an overlap test centred
        // on the body's current position.
        RaycastHit2D[] raycastHit2D = Physics2D.CircleCastAll(body.position, radius, Vector2.zero, 0f, layer);
        SoundController.instance.turnOnMusic((int)Sound.boom);
        foreach (RaycastHit2D hit in raycastHit2D)
        {
            if (hit.collider.tag == "Enemy")
            {
                Enemy enemy = hit.collider.GetComponent<Enemy>();
                // The tower bonus scales the damage and the cast truncates the result: dame 100
                // with plusDameTower 0.25 gives 125, and dame 10 with 0.33 gives 13.
                int dameNew=(int)(dame*(1+GameplayController.instance.plusDameTower));
                // The damage number appears at the enemy's first child, so every hit enemy needs
                // at least one child.
                GameplayController.instance.damageEffect(hit.collider.transform.GetChild(0).position, dameNew);
                enemy.changeBlood(dameNew);
            }
        }

    }
    Vector2 rotation(int angle)
{
  float delta = angle * Mathf.Deg2Rad;
  float cs = Vector2.right.x * Mathf.Cos(delta) - Vector2.right.y * Mathf.Sin(delta);
  float sn = Vector2.right.x * Mathf.Sin(delta) + Vector2.right.y * Mathf.Cos(delta);

  return new Vector2(cs, sn);
}

    public void destroy()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }
}
