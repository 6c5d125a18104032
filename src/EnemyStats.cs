/*
 * Tracks an enemy's health and timed status effects. Start copies the inspector's effect list into
 * a dictionary keyed by type, and Update reads the Freeze and Burn entries every frame to swap
 * materials and apply burn damage. Effects are started or extended through ApplyEffect, and each
 * counts down in a coroutine run on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Effect
{
    public EffectType effectType;
    public float duration;

    public void ApplyEffect(float duration, MonoBehaviour monoBehaviour)
    {
        // An active effect is extended, not stacked: with 0.3 s left, applying 0.1 keeps 0.3 and
        // applying 0.5 sets 0.5. A new countdown coroutine starts only when the effect had run
        // out.
        if (this.duration > 0)
        {
            if (duration > this.duration)
            {
                this.duration = duration;
            }
        }
        else
        {
            this.duration = duration;
            monoBehaviour.StartCoroutine(EffectCoroutine());
        }
    }
    
    public IEnumerator EffectCoroutine()
    {
        while (duration > 0)
        {
            duration -= Time.deltaTime;
            yield return null;
        }

        duration = 0;
        Debug.Log(effectType);
    }
}
public class EnemyStats : MonoBehaviour
{
    public float health;
    public float maxHealth;
    [SerializeField] GameObject deathEffect;
    [SerializeField] List<Effect> effectsList;
    public Dictionary<EffectType, Effect> effects;
    public Material normal;
    public Material frozen;
    public Slider healthBar;

    void Start()
    {
        health = maxHealth;

        effects = new();
        foreach(var effect in effectsList)
        {
            // A later list entry with the same type replaces an earlier one.
            effects[effect.effectType] = effect;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // Indexing requires Freeze and Burn entries in the list. Freeze takes priority over Burn,
        // and burn deals 15 damage per second.
        if (effects[EffectType.Freeze].duration > 0)
        {
            GetComponent<Renderer>().material = frozen;
        }  
        else if (effects[EffectType.Burn].duration > 0)
        {
            GetComponent<Renderer>().material = normal;
            TakeDamage(15 * Time.deltaTime);
        }
        else
        {
            GetComponent<Renderer>().material = normal;
        }
    }

    public void TakeDamage(float damage)
    {
        health -= damage;

        if (health <= 0)
        {
            Die();
        }

        if (healthBar != null)
        {
            healthBar.gameObject.SetActive(true);
            healthBar.value = health / maxHealth;
        }
        else
        {
            Debug.LogWarning("Health bar not assigned in the inspector.");
        }
    }

    void Die()
    {
        // Destroy takes effect after the current update, so transform is still readable when the
        // death effect is placed.
        Destroy(gameObject);
        Instantiate(deathEffect, transform.position, transform.rotation * Quaternion.Euler(270, 0, 0));
    }

    public void ApplyEffect(EffectType effectType, float duration)
    {
        // Effect types missing from the dictionary are ignored.
        if (effects.TryGetValue(effectType, out var effect))
        {
            effect.ApplyEffect(duration, this);
        }
    }
}
