/*
 * Fires the current weapon while the shoot key is held, gated by the fire-rate cooldown
 * (canShoot), ammo left in the clip and not reloading. Each shot spends one round and starts the
 * cooldown. Reloading takes one second of scaled time and refills the clip.
 */
using UnityEngine;
using System.Collections;

public class ShootController : MonoBehaviour
{
    public KeyCode shootInput = KeyCode.Mouse0;
    public KeyCode reloadInput = KeyCode.R;

    private bool canShoot = true;
    private bool reloading = false;

    public Weapon currentWeapon;
   public AudioSource audioSource; 

    void Start()
    {
        if (currentWeapon != null)
        {
            currentWeapon.currentClipSize = currentWeapon.clipSize;
        }
    }

    void Update()
    {
        if (currentWeapon == null)
        {
            return;
        }

        // Attempt to shoot
        if (Input.GetKey(shootInput) && canShoot && currentWeapon.currentClipSize > 0 && !reloading)
        {
            Shoot();
        }

        // Attempt to reload
        if (Input.GetKeyDown(reloadInput) && !reloading && canShoot && currentWeapon.currentClipSize < currentWeapon.clipSize)
        {
            // Reload is refused during the cooldown and when the clip is full.
            StartCoroutine(Reload());
        }
    }

    void Shoot()
    {
        if (currentWeapon == null)
        {
            return;
        }

        // Float Range is inclusive, so spread 5 gives a yaw offset from -5 to 5 degrees around the
        // shooter's facing.
        float angle = Random.Range(-currentWeapon.spreadAngle, currentWeapon.spreadAngle);
        Quaternion rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0) * Quaternion.Euler(90, angle, 0);

        GameObject bullet = Instantiate(currentWeapon.bulletPrefab, transform.position, rotation);
        // On each shot, the weapon's damage overrides the damage on the prefab's BulletController.
        bullet.GetComponent<BulletController>().damage = currentWeapon.damage;
        audioSource.PlayOneShot(currentWeapon.shootSound);
        canShoot = false;
        StartCoroutine(FireRate());
        currentWeapon.currentClipSize--;
    }

    IEnumerator Reload()
    {
        if (currentWeapon == null)
        {
            yield break;
        }

        reloading = true;

        float elapsedTime = 0f;
        while (elapsedTime < 1f)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        currentWeapon.currentClipSize = currentWeapon.clipSize;
        reloading = false;
    }

    IEnumerator FireRate()
    {
        if (currentWeapon == null)
        {
            yield break;
        }

        // With fireRate 0.08 this allows about 12.5 shots a second.
        yield return new WaitForSeconds(currentWeapon.fireRate);
        canShoot = true;
    }

    public void SetWeapon(Weapon weapon)
    {
        currentWeapon = weapon;
        // Switching weapons always starts with a full clip.
        currentWeapon.currentClipSize = currentWeapon.clipSize;
    }
}
