/*
 * Handles a bullet's hit. It damages Enemy-tagged targets and, depending on bullet type, spawns an
 * electric chain or adds a short burn. Piercing rounds pass through; otherwise it leaves an impact
 * effect parented to what it hit and destroys itself.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    public GameObject effect;

    public float damage;
    public int piercing;
    public BulletType bulletType;
    public GameObject electricPrefab;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            other.GetComponent<EnemyStats>().TakeDamage(damage);

            if (bulletType == BulletType.Electric)
            {
                Instantiate(electricPrefab, transform.position, Quaternion.identity);
            }
            else if (bulletType == BulletType.Fire)
            {
                other.GetComponent<EnemyStats>().ApplyEffect(EffectType.Burn, .1f);
            }

            // Each pierce spends one charge and skips the impact, so with piercing 2 the third
            // enemy stops the bullet.
            if (piercing > 0)
            {
                piercing--;
                return;
            }
        }
        // The player and other bullets are passed through, and any other collider ends the bullet.
        if (other.CompareTag("Player") || other.CompareTag("Bullet"))
        {
            return;
        }

        var rotation = transform.rotation * Quaternion.Euler(90, 180, 0);
        Instantiate(effect, transform.position, rotation, other.gameObject.transform);
        Destroy(gameObject);
    }
}
