// Tests of each job and the rules they rest on, played through the example's scene.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test begins with Build or Play, which reassign both static fields below, so a test sees
/// only the log and prefab of its own latest build.
/// </summary>
public class GameTests
{
    static GameObject enemyPrefab;
    /// <summary>
    /// The log holds everything printed after the scene is built, so tests search it for warnings,
    /// "sound: " lines from AudioSource and the player's death message.
    /// </summary>
    static StringWriter log;

    static GameObject Find(string name) => GameObject.Find(name);
    static Transform Head => Find("Player").transform.Find("Head");
    static ShootController LeftHand => Head.Find("LeftHand").GetComponent<ShootController>();
    /// <summary>
    /// Only parentless objects are counted, so a clone attached under something else, such as a
    /// Spark under an enemy, is not included.
    /// </summary>
    static GameObject[] Roots(string name) => Engine.objects.Where(o => o.transform.parent == null && o.name == name).ToArray();

    // The scene with what it prints kept in log.
    static void Build()
    {
        // A fixed seed makes random choices such as spawn positions and spread repeat from run to
        // run.
        Random.InitState(1);
        Scene.Build();
        // Output is redirected after Scene.Build, so nothing printed while building is in the log,
        // and a second Build in one test starts a fresh writer.
        System.Console.SetOut(log = new StringWriter());
        enemyPrefab = Find("Spawner").GetComponent<EnemySpawnController>().enemies[0].enemy;
    }

    // The scene past the weapon-select screen, with the spawner off; the head aims along +z.
    static void Play()
    {
        Build();
        Find("Spawner").SetActive(false);
        // On the 800-pixel-wide screen, x = 400 gives 2 × 400 / 800 − 1 = 0 in ScreenPointToRay,
        // so the aim ray has no sideways part.
        Input.mousePosition = new Vector3(400, 466, 0);
        Step(1, KeyCode.Space);
        // A frame with nothing held releases Space, so the test's next Space counts as a new
        // press, because Input only presses keys that were not held the frame before.
        Step(1);
    }

    static void Step(int frames, params KeyCode[] keys)
    {
        // The keys are held for exactly this call's frames and are released at the start of the
        // next call.
        Input.held.Clear();
        Input.held.UnionWith(keys);
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }
    }

    static EnemyStats Enemy(float x, float z)
    {
        return Object.Instantiate(enemyPrefab, new Vector3(x, 0, z), Quaternion.identity).GetComponent<EnemyStats>();
    }

    [Fact]
    public void OpensPausedAndSpaceClosesTheWeaponScreenOnce()
    {
        Build();
        Step(1);
        // The game opens paused, with time scale 0, while the weapon screen is up.
        Assert.Equal(0, Time.timeScale);
        var screen = Find("WeaponSelect");
        Assert.True(screen.activeSelf);
        Step(1, KeyCode.Space);
        Assert.False(screen.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Step(1);
        // Space is pressed again after a frame without it, so this checks that a second press
        // leaves the time scale at 1.
        Step(1, KeyCode.Space);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ButtonsEquipTheirHandAndMoveTheHighlight()
    {
        Build();
        // Renaming the launcher's "Selected" child leaves that button without one, which should
        // produce the warning and still equip the rifle.
        Find("LauncherButton").transform.Find("Selected").gameObject.name = "Unused";
        Step(1);
        Assert.Contains("warning: No 'Selected' child found for LauncherButton", log.ToString());
        Assert.Equal("Rifle", LeftHand.currentWeapon.gameObject.name);
        var rifleSelected = Find("RifleButton").transform.Find("Selected").gameObject;
        Assert.True(rifleSelected.activeSelf);

        var tesla = Find("Tesla").GetComponent<Weapon>();
        // Emptying the clip first shows that equipping refills it to clipSize.
        tesla.currentClipSize = 0;
        Find("TeslaButton").GetComponent<Button>().onClick.Invoke();
        Assert.Same(tesla, LeftHand.currentWeapon);
        Assert.Equal(tesla.clipSize, tesla.currentClipSize);
        Assert.True(Find("TeslaButton").transform.Find("Selected").gameObject.activeSelf);
        Assert.False(rifleSelected.activeSelf);

        Find("LauncherButton").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Launcher", Head.Find("RightHand").GetComponent<ShootController>().currentWeapon.gameObject.name);
    }

    [Fact]
    public void WasdMovesTheLegsFollowAndTheHeadAimsAtTheMouse()
    {
        Play();
        Input.mousePosition = new Vector3(623, 309, 0);
        Step(50, KeyCode.W, KeyCode.D);
        var player = Find("Player").transform;
        // 50 frames of 0.02 s make one second, and 3.54 on both axes is 5 units along the
        // 45-degree diagonal (5 × 0.707), which matches the 45-degree yaw of the legs.
        Assert.Equal(3.54f, player.position.x, 0.01f);
        Assert.Equal(3.54f, player.position.z, 0.01f);
        Assert.Equal(45, player.Find("Legs").rotation.eulerAngles.y, 1f);
        Assert.Equal(90, Head.rotation.eulerAngles.y, 1f);
    }

    [Fact]
    public void CameraKeepsItsOffset()
    {
        Play();
        Step(20, KeyCode.D);
        Assert.Equal(Find("Player").transform.position + new Vector3(0, 10, -6), Camera.main.transform.position);
    }

    [Fact]
    public void DashSpendsAChargeAndRefills()
    {
        Play();
        var dash = Find("Player").GetComponent<Dash>();
        Step(1, KeyCode.W, KeyCode.Space);
        Step(14, KeyCode.W);
        // 15 frames of walking (1.5) and the dash (5).
        Assert.Equal(6.5f, Find("Player").transform.position.z, 0.6f);
        // After one more frame the dash has used one of its two charges, and the slider shows a
        // partial refill.
        Step(1);
        Assert.Equal("1", dash.dashText.text);
        Assert.InRange(dash.dashSlider.value, 0.01f, 0.99f);
        // 50 more frames, one second, bring the charge back to 2 and fill the slider.
        Step(50);
        Assert.Equal("2", dash.dashText.text);
        Assert.Equal(1, dash.dashSlider.value);
    }

    [Fact]
    public void HoldingFireShootsWithSoundAndRKeyReloadsAfterOneSecond()
    {
        Play();
        Step(10, KeyCode.Mouse0);
        var bullets = Roots("RifleBullet(Clone)");
        // 10 held frames produce two shots, which take the 30-round clip down to 28.
        Assert.Equal(2, bullets.Length);
        // The number of pieces after Split, minus one, is the number of times the rifle's sound
        // was printed.
        Assert.Equal(2, log.ToString().Split("sound: RifleShot").Length - 1);
        Assert.Equal(28, LeftHand.currentWeapon.currentClipSize);
        var velocity = bullets[0].GetComponent<Rigidbody>().linearVelocity;
        Assert.Equal(20, velocity.z, 0.2f);

        // R only once the last shot's fire-rate wait is over.
        Step(10);
        Step(1, KeyCode.R);
        // 45 frames are 0.9 s, short of the one-second reload, so the clip stays at 28; the next
        // 10 frames pass the one-second mark.
        Step(45);
        Assert.Equal(28, LeftHand.currentWeapon.currentClipSize);
        Step(10);
        Assert.Equal(30, LeftHand.currentWeapon.currentClipSize);
    }

    [Fact]
    public void BulletsDamagePierceAndEndInTheirEffect()
    {
        Play();
        // Both enemies stand at x = −0.4, in the left hand's lane, so a single bullet passes
        // through both; each loses 5 of its 20 health.
        var first = Enemy(-0.4f, 3);
        var second = Enemy(-0.4f, 5);
        Step(1, KeyCode.Mouse0);
        Step(14);
        Assert.Equal(15, first.health);
        Assert.Equal(15, second.health);
        Assert.Empty(Roots("RifleBullet(Clone)"));
        // The spark is parented to the last enemy hit, which is why it is found under that enemy's
        // transform.
        Assert.NotNull(second.transform.Find("Spark(Clone)"));

        // An Electric bullet down the left lane, a Fire bullet down the right one.
        Play();
        var tesla = Find("Tesla").GetComponent<Weapon>();
        var flamer = Find("Flamer").GetComponent<Weapon>();
        // With no spread, each bullet flies straight down its hand's lane.
        tesla.spreadAngle = flamer.spreadAngle = 0;
        LeftHand.SetWeapon(tesla);
        Head.Find("RightHand").GetComponent<ShootController>().SetWeapon(flamer);
        var burning = Enemy(1, 2);
        var shocked = Enemy(-1, 11);
        Step(1, KeyCode.Mouse0, KeyCode.Mouse1);
        Step(30);
        Assert.InRange(burning.health, 15, 18.5f);
        Assert.True(shocked.effects[EffectType.Freeze].duration > 0);
        Assert.Equal(6, shocked.health);
    }

    [Fact]
    public void EnemyHealthEffectsAndDeath()
    {
        Play();
        var enemy = Enemy(0, 20);
        Step(1);
        enemy.TakeDamage(5);
        Assert.True(enemy.healthBar.gameObject.activeSelf);
        // 5 damage out of a maximum of 20 leaves 15/20 = 0.75 on the bar.
        Assert.Equal(0.75f, enemy.healthBar.value);

        // 0.1 s is five frames, so the enemy is frozen after one frame and back to normal after
        // eleven.
        enemy.ApplyEffect(EffectType.Freeze, 0.1f);
        Step(1);
        Assert.Equal("Frozen", enemy.GetComponent<Renderer>().material.name);
        Step(10);
        Assert.Equal("Normal", enemy.GetComponent<Renderer>().material.name);

        enemy.ApplyEffect(EffectType.Burn, 0.5f);
        Step(40);
        Assert.Equal(7.5f, enemy.health, 0.5f);
        enemy.TakeDamage(10);
        // 10 damage takes the enemy past zero; it is gone after one more frame and leaves a single
        // Death clone at the root.
        Step(1);
        Assert.DoesNotContain(enemy.gameObject, Engine.objects);
        Assert.Single(Roots("Death(Clone)"));
    }

    [Fact]
    public void SpawnsAtOnceAroundThePlayerAndAgainAfterTheDelay()
    {
        Build();
        Step(1);
        // This spawn happens on the first frame, while the game is still paused on the weapon
        // screen.
        var enemy = Roots("Enemy(Clone)").Single().transform.position;
        Assert.InRange(System.Math.Abs(enemy.x), 6, 9);
        Assert.InRange(System.Math.Abs(enemy.z), 6, 9);
        Step(1, KeyCode.Space);
        Step(145);
        // 146 frames after Space (2.92 s) there is still one enemy, and by 156 frames (3.12 s) a
        // second one has spawned.
        Assert.Single(Roots("Enemy(Clone)"));
        Step(10);
        Assert.Equal(2, Roots("Enemy(Clone)").Length);
    }

    [Fact]
    public void EnemiesChaseLockOnTelegraphLungeAndCoolDown()
    {
        Play();
        // At z = 4.2 the enemy starts directly ahead of the player at the origin, so it chases
        // along −z, which gives the 180-degree yaw.
        var enemy = Enemy(0, 4.2f).GetComponent<EnemyMovement>();
        Step(2);
        Assert.Equal(180, enemy.transform.rotation.eulerAngles.y, 1f);
        Assert.True(enemy.transform.position.z < 4.2f);
        // The expected timeline in frames: the lunge is under way by 7 with the lock-on shown, the
        // telegraph replaces it by 27, the lunge is over near the player by 47, there is still no
        // new lunge at 97, and another has begun by 157.
        Step(5);
        Assert.True(enemy.isLunging);
        Assert.True(enemy.lockonVisual.activeSelf);
        Step(20);
        Assert.False(enemy.lockonVisual.activeSelf);
        Assert.True(enemy.telegraphVisual.activeSelf);
        Step(20);
        Assert.False(enemy.isLunging);
        Assert.True(Vector3.Distance(enemy.transform.position, Vector3.zero) < 2);
        Step(50);
        Assert.False(enemy.isLunging);
        Step(60);
        Assert.True(enemy.isLunging);

        // At 144 frames a second the lunge still covers its distance.
        Play();
        // A frame of 1/144 s instead of 0.02 s checks that the lunge's reach does not depend on
        // the frame rate.
        Time.frameTime = 1 / 144f;
        enemy = Enemy(0, 3.9f).GetComponent<EnemyMovement>();
        Step(30);
        // Frames are stepped one at a time until the lunge ends, whenever that happens.
        while (enemy.isLunging)
        {
            Step(1);
        }
        Assert.True(enemy.transform.position.z < 1);
    }

    [Fact]
    public void LungingEnemiesHurtThePlayerAndDeathStopsTime()
    {
        Play();
        var stats = Find("Player").GetComponent<PlayerStats>();
        // Setting isLunging directly lets this enemy count as attacking at once, without the
        // lock-on and telegraph.
        Enemy(0, 0.9f).GetComponent<EnemyMovement>().isLunging = true;
        Step(1);
        Assert.Equal(9, stats.health);
        // One point of damage out of 10 health leaves 9/10 = 0.9 on the bar.
        Assert.Equal(0.9f, stats.healthBar.value, 0.001f);

        stats.health = 1;
        Enemy(0.9f, 0).GetComponent<EnemyMovement>().isLunging = true;
        Step(1);
        Assert.Contains("Player has died", log.ToString());
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ShieldTakesHitsKnocksBackAndBreaks()
    {
        Play();
        var shield = Find("Shield").GetComponent<ShieldController>();
        // At 1.6 units the enemy touches the shield; the hit takes one point off the shield and
        // pushes the enemy along +z, away from the player.
        var enemy = Enemy(0, 1.6f);
        Step(1);
        Assert.Equal(2, shield.health);
        Assert.True(enemy.GetComponent<Rigidbody>().linearVelocity.z > 0);

        shield.health = 1;
        Enemy(-1.6f, 0);
        Step(1);
        // A broken shield is no longer among the player's children.
        Assert.Null(Find("Player").transform.Find("Shield"));
    }

    [Fact]
    public void ElectrocuteHopsToNearestUnhitEnemiesAndEnds()
    {
        Play();
        // first is 5.5 ahead, second 3.5 beyond it, and far 11 beyond second, so the chain can
        // reach the first two but not the third.
        var first = Enemy(0, 5.5f);
        var second = Enemy(0, 9);
        var far = Enemy(0, 20);
        Step(1, KeyCode.E);
        var chain = Roots("Electric(Clone)").Single();
        Step(1);
        Assert.Equal(10, first.health);
        Assert.Equal(20, second.health);
        Assert.True(first.effects[EffectType.Freeze].duration > 0);
        Step(3);
        Assert.Equal(10, second.health);
        // The chain's line ends at the enemy it hopped to last.
        Assert.Equal(second.transform.position, chain.GetComponent<LineRenderer>().GetPosition(1));
        Step(5);
        Assert.Equal(20, far.health);
        Assert.DoesNotContain(chain, Engine.objects);
    }

    [Fact]
    public void FreezeAreaFreezesOnlyEnemiesWithinItsRadius()
    {
        Play();
        var near = Enemy(4.5f, 0);
        var far = Enemy(8, 0);
        Step(1, KeyCode.F);
        Step(1);
        // After one frame, about 0.02 s of the 2-second freeze has gone, within the 0.05
        // tolerance; the enemy 8 units away gets none.
        Assert.Equal(2, near.effects[EffectType.Freeze].duration, 0.05f);
        Assert.Equal(0, far.effects[EffectType.Freeze].duration);
    }

    [Fact]
    public void ExplosionDamagesEnemiesInItsRadiusOnce()
    {
        Play();
        // The explosion is placed at (10, 0, 10): near is 2 units from it and far is 6.
        var near = Enemy(10, 12);
        var far = Enemy(10, 16);
        var explosion = Find("Launcher").GetComponent<Weapon>().bulletPrefab.GetComponent<BulletController>().effect;
        var instance = Object.Instantiate(explosion, new Vector3(10, 0, 10), Quaternion.identity);
        Step(1);
        Assert.Equal(10, near.health);
        Assert.Equal(20, far.health);
        Assert.Equal(new Vector3(3, 3, 3), instance.transform.Find("Blast(Clone)").localScale);
        // Twelve more frames leave near at 10, so the blast damages each enemy only once, and the
        // explosion is gone by then.
        Step(12);
        Assert.Equal(10, near.health);
        Assert.DoesNotContain(instance, Engine.objects);
    }

    [Fact]
    public void HealthBarFacesTheCamera()
    {
        Play();
        var enemy = Enemy(5, 10);
        Step(1);
        enemy.TakeDamage(1);
        Step(1);
        var bar = enemy.healthBar.transform;
        // The bar's forward points along the line from the camera to the bar.
        Assert.Equal((bar.position - Camera.main.transform.position).normalized, bar.forward);
    }

    [Fact]
    public void BulletsAndEffectsAreRemovedAfterTheirDelay()
    {
        Play();
        Step(1, KeyCode.Mouse0);
        // 96 frames (1.92 s) after the shot the bullet still exists, and by 106 frames (2.12 s) it
        // has been removed.
        Step(95);
        Assert.Single(Roots("RifleBullet(Clone)"));
        Step(10);
        Assert.Empty(Roots("RifleBullet(Clone)"));
    }

    [Fact]
    public void Effects_OnlyExtend_BurnWaitsWhileFrozen_FrozenEnemiesDoNotChase()
    {
        Play();
        var enemy = Enemy(0, 20);
        Step(1);
        var position = enemy.transform.position;
        enemy.ApplyEffect(EffectType.Freeze, 1);
        enemy.ApplyEffect(EffectType.Freeze, 0.5f);
        Assert.Equal(0.98f, enemy.effects[EffectType.Freeze].duration, 0.001f);
        enemy.ApplyEffect(EffectType.Burn, 1);
        // 20 frames while frozen: the burn does no damage and the enemy does not move.
        Step(20);
        Assert.Equal(20, enemy.health);
        Assert.Equal(position, enemy.transform.position);
    }

    [Fact]
    public void Dash_WithoutMoveInputSpendsNothing()
    {
        Play();
        Step(1, KeyCode.Space);
        Step(1);
        Assert.Equal("2", Find("Player").GetComponent<Dash>().dashText.text);
        Assert.Equal(Vector3.zero, Find("Player").transform.position);
    }

    [Fact]
    public void Clip_ReloadsOnlyWhenNotFull_AndFiresNothingWhenEmpty()
    {
        Play();
        // R with a full clip starts no reload, so the next shot leaves 29.
        Step(1, KeyCode.R);
        Step(1, KeyCode.Mouse0);
        Assert.Equal(29, LeftHand.currentWeapon.currentClipSize);

        LeftHand.currentWeapon.currentClipSize = 0;
        Step(20, KeyCode.Mouse0);
        Assert.Single(Roots("RifleBullet(Clone)"));
        // Only the first shot's bullet and its one sound exist; the empty clip fired nothing in
        // the 20 frames.
        Assert.Single(log.ToString().Split("sound").Skip(1));
    }

    [Fact]
    public void Bullets_IgnoreThePlayerAndBullets_EndOnAnythingElse()
    {
        Play();
        var wall = new GameObject("Wall");
        // The wall sits in the rifle's lane 6 units ahead, so the rifle's bullet reaches it after
        // passing the other bullet.
        wall.transform.position = new Vector3(-0.4f, 0, 6);
        wall.AddComponent<SphereCollider>();
        var bullet = Find("Launcher").GetComponent<Weapon>().bulletPrefab;
        // Another bullet coming the other way, through the rifle's bullet and the player.
        var other = Object.Instantiate(bullet, new Vector3(-0.4f, 0, 4), Quaternion.Euler(-90, 0, 0));
        Step(1, KeyCode.Mouse0);
        Step(10);
        // The other bullet survives crossing the rifle's bullet and the player.
        Assert.Contains(other, Engine.objects);
        Assert.Single(Roots("RifleBullet(Clone)"));
        Step(10);
        Assert.Empty(Roots("RifleBullet(Clone)"));
        Assert.NotNull(wall.transform.Find("Spark(Clone)"));
    }

    [Fact]
    public void Player_IsHurtOnlyByLungingEnemies()
    {
        Play();
        // With the shield off, the walking enemy can reach the player's body.
        Find("Shield").SetActive(false);
        var walker = Enemy(0, 1.2f).GetComponent<EnemyMovement>();
        // With a trigger range of 0 this enemy never lunges, so it only walks into the player.
        walker.lungeTriggerRange = 0;
        Step(20);
        Assert.Equal(10, Find("Player").GetComponent<PlayerStats>().health);
    }
}
