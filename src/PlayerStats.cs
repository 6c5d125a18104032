/*
 * Keeps player health and shows it on a slider floored at zero. On death it stops the game by
 * setting the time scale to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStats : MonoBehaviour
{
    public float health;
    public float maxHealth;
    public Slider healthBar;

    void Start()
    {
        health = maxHealth;
    }

    public void TakeDamage(float damage)
    {
        health -= damage;

        healthBar.value = Mathf.Max(health / maxHealth,0);

        if (health <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        Debug.Log("Player has died");
        Time.timeScale = 0;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only enemies mid-lunge do damage, one point per collision, and Enemy-tagged objects need
        // EnemyMovement.
        if (collision.gameObject.CompareTag("Enemy") && collision.gameObject.GetComponent<EnemyMovement>().isLunging)
        {
            TakeDamage(1);
        }
    }
}
