/*
 * Per-weapon settings read by ShootController; currentClipSize is the live ammo count it spends
 * and refills.
 */
using UnityEngine;
public class Weapon : MonoBehaviour
{
    public GameObject bulletPrefab;
    public float clipSize;
    public float currentClipSize;
    public float damage;
    public float fireRate = 0.08f;
    public float spreadAngle;
    public AudioClip shootSound;
}
