/*
 * When spawned, applies its effect type for its duration to each Enemy-tagged collider with
 * EnemyStats inside radius. The red wire sphere shows that radius in the Scene view.
 */
using UnityEngine;

public class ApplyEffectInArea : MonoBehaviour
{
    public float radius = 5f;
    public float duration = 2f;
    public EffectType effectType;
    void Start()
    {
        // The area is checked only once, in Start, so enemies that enter the sphere later are not
        // affected.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);

        foreach (var hitCollider in hitColliders)
        {
            if (hitCollider.CompareTag("Enemy"))
            {
                var enemy = hitCollider.GetComponent<EnemyStats>();
                if (enemy != null)
                {
                    enemy.ApplyEffect(effectType, duration);
                }
            }
        }
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
