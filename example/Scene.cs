// The arena scene and its prefabs, built in code as a Unity scene file would hold them; art is a blank placeholder.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Reset comes first, so a second Build starts from an empty scene. Prefabs are built before
    /// the scene objects that point at them, such as the player's electric and freeze-area prefabs
    /// and the weapons' bullets.
    /// </summary>
    public static void Build()
    {
        Engine.Reset();

        // Prefabs
        var spark = Engine.Prefab("Spark");
        // Set boxes 0.5f as a float, so the field must be a float; FieldInfo.SetValue throws on a
        // type mismatch. A misspelt name makes GetField return null, and the call then throws.
        Set(spark.AddComponent<DestroyAfterDelay>(), "delay", 0.5f);
        var death = Engine.Prefab("Death");
        Set(death.AddComponent<DestroyAfterDelay>(), "delay", 1f);
        // The launcher's bullet below uses this explosion object as its hit effect. The explosion
        // itself spawns the separate Blast prefab.
        var explosion = Engine.Prefab("Explosion").AddComponent<Explosion>();
        explosion.radius = 3;
        explosion.damage = 10;
        explosion.explosionPrefab = Engine.Prefab("Blast");
        var electric = Engine.Prefab("Electric");
        electric.AddComponent<LineRenderer>();
        electric.AddComponent<ElectrocuteController>();
        var freezeArea = Engine.Prefab("FreezeArea");
        var freeze = freezeArea.AddComponent<ApplyEffectInArea>();
        freeze.effectType = EffectType.Freeze;
        freeze.radius = 5;
        freeze.duration = 2;
        Set(freezeArea.AddComponent<DestroyAfterDelay>(), "delay", 2f);
        // Only the rifle bullet gets a piercing of 1, and only the tesla bullet carries the
        // electric prefab.
        var rifleBullet = Bullet("RifleBullet", BulletType.Normal, 1, spark, null);
        var teslaBullet = Bullet("TeslaBullet", BulletType.Electric, 0, spark, electric);
        var flamerBullet = Bullet("FlamerBullet", BulletType.Fire, 0, spark, null);
        var launcherBullet = Bullet("LauncherBullet", BulletType.Normal, 0, explosion.gameObject, null);

        var enemy = Engine.Prefab("Enemy");
        enemy.tag = "Enemy";
        enemy.AddComponent<Rigidbody>().linearDamping = 5;
        enemy.AddComponent<SphereCollider>();
        var normal = new Material { name = "Normal" };
        enemy.AddComponent<Renderer>().material = normal;
        // The health bar sits 1.5 above the enemy's centre and starts inactive. Program prints it
        // as "hidden" until something activates it.
        var healthBar = Child(enemy, "EnemyHealth", new Vector3(0, 1.5f, 0));
        healthBar.SetActive(false);
        healthBar.AddComponent<Billboard>();
        var enemyStats = enemy.AddComponent<EnemyStats>();
        enemyStats.maxHealth = 20;
        enemyStats.normal = normal;
        enemyStats.frozen = new Material { name = "Frozen" };
        enemyStats.healthBar = healthBar.AddComponent<Slider>();
        Set(enemyStats, "deathEffect", death);
        // The list holds one Effect for each EffectType, Freeze then Burn.
        Set(enemyStats, "effectsList", new List<Effect> { new Effect { effectType = EffectType.Freeze }, new Effect { effectType = EffectType.Burn } });
        var enemyMovement = enemy.AddComponent<EnemyMovement>();
        enemyMovement.speed = 2;
        // The lock-on and telegraph markers sit at the enemy's centre and start inactive.
        enemyMovement.lockonVisual = Child(enemy, "Lockon", Vector3.zero);
        enemyMovement.lockonVisual.SetActive(false);
        enemyMovement.telegraphVisual = Child(enemy, "Telegraph", Vector3.zero);
        enemyMovement.telegraphVisual.SetActive(false);

        // Player
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Rigidbody>();
        player.AddComponent<SphereCollider>();
        var movement = player.AddComponent<PlayerMovement>();
        movement.speed = 5;
        movement.playerLegs = Child(player, "Legs", Vector3.zero);
        movement.playerHead = Child(player, "Head", Vector3.zero);
        movement.playerHead.AddComponent<Electrocute>().electrocutePrefab = electric;
        // The left hand sits 0.4 left of the head and fires on Mouse0; the right hand sits 0.4
        // right and fires on Mouse1. Both sit 0.5 ahead. Input lines name these keys as "Mouse0"
        // and "Mouse1".
        var leftHand = Hand(movement.playerHead, "LeftHand", -0.4f, KeyCode.Mouse0);
        var rightHand = Hand(movement.playerHead, "RightHand", 0.4f, KeyCode.Mouse1);
        var shield = Child(player, "Shield", Vector3.zero);
        shield.tag = "Player";
        // The shield's sphere has no Rigidbody of its own, but the engine's contact check walks up
        // to the player's. Because it shares the player's root, the shield and player are never
        // tested against each other.
        shield.AddComponent<SphereCollider>().radius = 1.2f;
        var shieldController = shield.AddComponent<ShieldController>();
        shieldController.health = 3;
        shieldController.knockbackForce = 8;
        player.AddComponent<FreezeInArea>().freezeArea = freezeArea;

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        // The camera is pitched 60 degrees down and given an offset 10 up and 6 back from the
        // player.
        camera.transform.rotation = Quaternion.Euler(60, 0, 0);
        var follow = camera.AddComponent<CameraFollow>();
        follow.player = player;
        Set(follow, "offset", new Vector3(0, 10, -6));

        // Canvas
        var canvas = new GameObject("Canvas");
        // PlayerStats and Dash live on the player, but their sliders and text are children of the
        // canvas. The health slider starts full at 1.
        var stats = player.AddComponent<PlayerStats>();
        stats.maxHealth = 10;
        stats.healthBar = Child(canvas, "HealthBar", Vector3.zero).AddComponent<Slider>();
        stats.healthBar.value = 1;
        var dash = player.AddComponent<Dash>();
        // The dash count is boxed as a float, so the field must be a float.
        Set(dash, "dashCount", 2f);
        dash.dashSlider = Child(canvas, "DashBar", Vector3.zero).AddComponent<Slider>();
        dash.dashText = Child(canvas, "DashText", Vector3.zero).AddComponent<TextMeshProUGUI>();
        var screen = Child(canvas, "WeaponSelect", Vector3.zero);
        canvas.AddComponent<UI>().weaponSelectScreen = screen;

        // The weapons are scene objects under one root, not prefabs, so the status report lists
        // this root among the others.
        var weapons = new GameObject("Weapons");
        var left = WeaponSelectionUI.HandType.Left;
        var right = WeaponSelectionUI.HandType.Right;
        // Arguments run clip size, damage, fire rate, spread angle, then sound. The rifle has a
        // clip of 30, damage 5, a 0.1 fire rate and a 2 degree spread. Each hand gets exactly one
        // weapon selected by default: the rifle on the left and the flamer on the right.
        WeaponButton(screen, "RifleButton", left, leftHand, Weapon(weapons, "Rifle", rifleBullet, 30, 5, 0.1f, 2, "RifleShot"), true);
        WeaponButton(screen, "TeslaButton", left, leftHand, Weapon(weapons, "Tesla", teslaBullet, 20, 4, 0.2f, 3, "TeslaZap"), false);
        WeaponButton(screen, "FlamerButton", right, rightHand, Weapon(weapons, "Flamer", flamerBullet, 100, 1, 0.04f, 15, "FlamerRoar"), true);
        WeaponButton(screen, "LauncherButton", right, rightHand, Weapon(weapons, "Launcher", launcherBullet, 4, 5, 0.5f, 0, "LauncherThump"), false);

        var spawner = new GameObject("Spawner").AddComponent<EnemySpawnController>();
        // There is one enemy type, with a spawn delay of 3. Both spawn bounds run from 6 to 10.
        spawner.enemies = new[] { new EnemyData { enemy = enemy, delay = 3 } };
        spawner.spawnBoundsX = new Vector2Int(6, 10);
        spawner.spawnBoundsY = new Vector2Int(6, 10);
        spawner.playerTransform = player.transform;
    }

    // Sets a field as the inspector does, private [SerializeField] ones included.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// The child's world position is set after parenting, from the parent's current position plus
    /// the offset. The offset is therefore in world axes and is not turned by the parent's
    /// rotation.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.position = parent.transform.position + localPosition;
        return child;
    }

    static ShootController Hand(GameObject head, string name, float side, KeyCode fire)
    {
        var hand = Child(head, name, new Vector3(side, 0, 0.5f));
        var shooter = hand.AddComponent<ShootController>();
        shooter.shootInput = fire;
        shooter.audioSource = hand.AddComponent<AudioSource>();
        return shooter;
    }

    /// <summary>
    /// Each bullet is a trigger sphere of radius 0.2, so its contacts arrive as OnTriggerEnter. It
    /// moves along Vector3.up at speed 20 and carries a DestroyAfterDelay of 2.
    /// </summary>
    static GameObject Bullet(string name, BulletType type, int piercing, GameObject effect, GameObject electric)
    {
        var bullet = Engine.Prefab(name);
        bullet.tag = "Bullet";
        bullet.AddComponent<Rigidbody>();
        var collider = bullet.AddComponent<SphereCollider>();
        collider.radius = 0.2f;
        collider.isTrigger = true;
        var move = bullet.AddComponent<Move>();
        Set(move, "direction", Vector3.up);
        Set(move, "speed", 20f);
        var controller = bullet.AddComponent<BulletController>();
        controller.bulletType = type;
        controller.piercing = piercing;
        controller.effect = effect;
        controller.electricPrefab = electric;
        Set(bullet.AddComponent<DestroyAfterDelay>(), "delay", 2f);
        return bullet;
    }

    static Weapon Weapon(GameObject weapons, string name, GameObject bullet, float clipSize, float damage, float fireRate, float spreadAngle, string sound)
    {
        var weapon = Child(weapons, name, Vector3.zero).AddComponent<Weapon>();
        weapon.bulletPrefab = bullet;
        weapon.clipSize = clipSize;
        weapon.damage = damage;
        weapon.fireRate = fireRate;
        weapon.spreadAngle = spreadAngle;
        // The clip holds no sound data, only the name the shooter's audio source is given.
        weapon.shootSound = new AudioClip { name = sound };
        return weapon;
    }

    /// <summary>
    /// The Button component lets an input line's click=NAME find and press this button by name. The
    /// "Selected" child sits under the button.
    /// </summary>
    static void WeaponButton(GameObject screen, string name, WeaponSelectionUI.HandType hand, ShootController shooter, Weapon weapon, bool selectedByDefault)
    {
        var button = Child(screen, name, Vector3.zero);
        button.AddComponent<Button>();
        var selection = button.AddComponent<WeaponSelectionUI>();
        selection.handType = hand;
        selection.shootController = shooter;
        selection.weapon = weapon;
        selection.selectedByDefault = selectedByDefault;
        Child(button, "Selected", Vector3.zero);
    }
}
