/*
 * When it starts, deals damage once to every Enemy-tagged collider with EnemyStats inside radius
 * and shows the explosion prefab as a child scaled to the radius. It destroys itself, and that
 * child, 0.2 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour
{
    public float radius;
    public float damage;
    public GameObject explosionPrefab;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Explode());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Explode()
    {
        // A zero cast distance makes this an overlap check around the current position.
        RaycastHit[] hitColliders = Physics.SphereCastAll(transform.position, radius, Vector3.up, 0f);
        var particle = Instantiate(explosionPrefab, transform.position, Quaternion.identity, transform);
        particle.transform.localScale = new Vector3(radius, radius, radius);
        foreach (var hitCollider in hitColliders)
        {
            if (hitCollider.collider.CompareTag("Enemy"))
            {
                var enemy = hitCollider.collider.GetComponent<EnemyStats>();
                if (enemy != null)
                {
                    enemy.TakeDamage(damage);
                }
            }
        }
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }
}
