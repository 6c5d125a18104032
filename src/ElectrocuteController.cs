/*
 * Chains a shock between enemies. Every 0.05 seconds it finds the nearest Enemy-tagged collider
 * within 6 units that has not been hit yet, draws a line to it and jumps there, freezing it for
 * 0.5 s and dealing 10 damage. The chain ends, destroying this object, when no new enemy is in
 * range or targetCount hits are spent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ElectrocuteController : MonoBehaviour
{
    public int targetCount = 20;

    private LineRenderer lineRenderer;
    private List<GameObject> hitEnemies = new List<GameObject>();

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();

        StartCoroutine(ElectrocuteEnemies());
    }
    IEnumerator ElectrocuteEnemies()
    {
        while (targetCount > 0)
        {
            // A zero-distance sphere cast only gathers colliders already overlapping the 6-unit
            // sphere around the current position.
            RaycastHit[] hits = Physics.SphereCastAll(transform.position, 6f, Vector3.up, 0f);
            GameObject nearestEnemy = null;
            float nearestDistance = float.MaxValue;

            // Find the nearest enemy
            foreach (var hit in hits)
            {
                // hitEnemies stops the chain from jumping back to an enemy it already struck.
                if (hit.collider.CompareTag("Enemy") && !hitEnemies.Contains(hit.collider.gameObject))
                {
                    float distance = Vector3.Distance(transform.position, hit.collider.transform.position);
                    if (distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        nearestEnemy = hit.collider.gameObject;
                    }
                }
            }

            // If we found the nearest enemy, move the electrocute to it
            if (nearestEnemy != null)
            {
                UpdateElectrocutePosition(nearestEnemy.transform.position);
                HitTarget(nearestEnemy);
            }
            else
            {
                Destroy(gameObject);
                yield break;
            }

            yield return new WaitForSeconds(0.05f);
        }
        Destroy(gameObject);
    }
    public void UpdateElectrocutePosition(Vector3 targetPosition)
    {
        if (lineRenderer != null)
        {
            lineRenderer.enabled = true;
            // The line is set before moving, so it spans from the previous spot to the new one.
            lineRenderer.SetPosition(0, transform.position);
            lineRenderer.SetPosition(1, targetPosition);
        }
        transform.position = targetPosition;
    }

    private void HitTarget(GameObject target)
    {
        // Assumes every Enemy-tagged object carries EnemyStats.
        target.GetComponent<EnemyStats>().ApplyEffect(EffectType.Freeze, 0.5f);
        target.GetComponent<EnemyStats>().TakeDamage(10f);
        hitEnemies.Add(target);

        targetCount--;
    }
}
