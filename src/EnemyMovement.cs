using System.Collections;
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    public float speed;
    public float knockbackForce = 10f;
    public float lungeSpeed = 15f;
    public float lungeCooldown = 2f;
    public float lungeTriggerRange = 4f; // Distance to trigger the lunge
    public float lockonDelay = 0.4f; // Time to lock onto the player before lunging
    public float telegraphDelay = 0.1f; // Time to telegraph the lunge
    public GameObject lockonVisual; // Visual cue for lunge lock-on
    public GameObject telegraphVisual; // Visual cue for the enemy "kneeling"
    
    private Transform playerTransform;
    private Rigidbody enemyRB;
    private EnemyStats stats;

    public bool isLunging = false;
    private bool canLunge = true;

    void Awake()
    {
        playerTransform = GameObject.Find("Player").transform;
        enemyRB = GetComponent<Rigidbody>();
        stats = GetComponent<EnemyStats>();

        if (telegraphVisual != null)
        {
            telegraphVisual.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        // A lunge starts only when not already lunging, off cooldown and within range. Otherwise
        // the enemy chases, unless it is mid-lunge.
        if (!isLunging && canLunge && Vector3.Distance(transform.position, playerTransform.position) <= lungeTriggerRange)
        {
            StartCoroutine(Lunge());
        }
        else if (!isLunging)
        {
            UpdateDirection();
        }
    }

    private void UpdateDirection()
    {
        // Frozen enemies neither turn nor move. Lunges already in progress are not stopped by
        // freeze.
        if (stats.effects[EffectType.Freeze].duration <= 0)
        {
            Vector3 directionToPlayer = (playerTransform.position - transform.position).normalized;
            // y is zeroed after normalizing, so the vector can be shorter than 1 when the heights
            // differ, which slows the chase slightly.
            directionToPlayer.y = 0;

            // LookRotation needs a non-zero vector, so the facing is kept when the enemy stands
            // right on the player's x and z.
            if (directionToPlayer != Vector3.zero)
            {
                Quaternion toRotation = Quaternion.LookRotation(directionToPlayer);
                transform.rotation = toRotation;
            }

            Vector3 moveToPosition = enemyRB.position + directionToPlayer * speed * Time.fixedDeltaTime;
            enemyRB.MovePosition(moveToPosition);
        }
    }
    
    private IEnumerator Lunge()
    {
        canLunge = false;
        isLunging = true;
        
        // Show lock-on visual
        if (lockonVisual != null)
        {
            lockonVisual.SetActive(true);
        }

        // Wait briefly to allow lock-on
        yield return new WaitForSeconds(lockonDelay);

        // Hide lock-on visual
        if (lockonVisual != null)
        {
            lockonVisual.SetActive(false);
        }

        // Capture player's position for lunging
        Vector3 targetPosition = playerTransform.position;
        // The direction is fixed when the lock-on ends, so the player's movement during the
        // telegraph is not followed.
        Vector3 lungeDirection = (targetPosition - transform.position).normalized;

        // Telegraph the lunge (e.g., enemy "kneeling" visual)
        if (telegraphVisual != null)
        {
            telegraphVisual.SetActive(true);
        }

        // Wait briefly while "kneeling"
        yield return new WaitForSeconds(telegraphDelay);
        // The lunge time is capped at range divided by speed. For example, a distance of 3 and a
        // speed of 15 gives 0.2 s, and the cap with range 4 is about 0.27 s.
        var lungeDuration = Mathf.Min(Vector3.Distance(transform.position, targetPosition) / lungeSpeed, lungeTriggerRange / lungeSpeed);

        // Perform lunge toward the captured position
        var timer = 0f;
        while (timer < lungeDuration)
        {
            enemyRB.MovePosition(enemyRB.position + lungeDirection * lungeSpeed * Time.fixedDeltaTime);
            timer += Time.fixedDeltaTime;
            // One step a physics update, so each MovePosition is applied before the next.
            yield return new WaitForFixedUpdate();
        }

        // Restore visuals after lunge
        if (telegraphVisual != null)
        {
            telegraphVisual.SetActive(false);
        }

        // isLunging is cleared before the cooldown, so chasing resumes while the lunge recharges.
        isLunging = false;

        // Cooldown before next lunge
        yield return new WaitForSeconds(lungeCooldown);
        canLunge = true;
    }
}
