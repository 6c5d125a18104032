/*
 * A breakable shield: each collision with an enemy costs one health and destroys the shield at
 * zero or below. The hit also knocks that enemy away from the shield's centre with an impulse of
 * knockbackForce.
 */
using UnityEngine;

public class ShieldController : MonoBehaviour
{
    public float health;
    public float knockbackForce;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void TakeDamage(float damage)
    {
        health -= damage;

        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Enemy"))
        {
            // Colliding enemies need a Rigidbody for the knockback.
            Rigidbody rb = collision.gameObject.GetComponent<Rigidbody>();
            
            TakeDamage(1);
            
            Vector3 knockbackDirection = (collision.transform.position - transform.position).normalized;
            rb.AddForce(knockbackDirection * knockbackForce, ForceMode.Impulse);
        }
    }
}
