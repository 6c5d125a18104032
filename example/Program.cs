// The start: builds the scene, plays input lines "FRAMES [KEY ...] [mouse=X,Y] [click=NAME]" from standard input
// and after each prints what a player would see.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Replays scripted input lines against the built scene and prints a status report after each one.
// A line may set held keys and the mouse position, and may press named buttons. It then steps the
// engine the given number of frames. The invariant culture makes mouse coordinates parse and
// decimals print with a dot on any machine. The fixed seed makes repeated runs spawn and roll the
// same. Status finds everything by the names Scene.Build gives it, so renaming an object there
// breaks the report.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Random.InitState(1);
Scene.Build();
string line;
while ((line = System.Console.ReadLine()) != null)
{
    var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
    // Blank lines and lines starting with # are skipped without being echoed.
    if (words.Length == 0 || words[0].StartsWith("#"))
    {
        continue;
    }
    System.Console.WriteLine("> " + line);
    if (!int.TryParse(words[0], out var frames))
    {
        System.Console.WriteLine("expected: FRAMES [KEY ...] [mouse=X,Y] [click=NAME]");
        continue;
    }
    // Held keys last only for the frames of the line that names them. The mouse position is never
    // cleared, so it carries over to later lines.
    Input.held.Clear();
    foreach (var word in words.Skip(1))
    {
        if (word.StartsWith("mouse="))
        {
            var xy = word.Substring(6).Split(',');
            Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
        }
        else if (word.StartsWith("click="))
        {
            // Buttons are clicked at once, while the line is parsed and before any frame is
            // stepped. A line like "0 click=RifleButton" just clicks and reports.
            var button = GameObject.Find(word.Substring(6))?.GetComponent<Button>();
            if (button == null)
            {
                System.Console.WriteLine("no button to click: " + word.Substring(6));
            }
            button?.onClick.Invoke();
        }
        else if (System.Enum.TryParse<KeyCode>(word, out var key))
        {
            Input.held.Add(key);
        }
        else
        {
            System.Console.WriteLine("unknown key: " + word);
        }
    }
    for (int i = 0; i < frames; i++)
    {
        Engine.Step();
    }
    Status();
}

static void Status()
{
    var player = GameObject.Find("Player");
    var head = player.transform.Find("Head");
    var screen = GameObject.Find("Canvas").GetComponent<UI>().weaponSelectScreen;
    Print($"time {Time.time:F2}  timeScale {Time.timeScale}  weapon select {(screen.activeSelf ? "open" : "closed")}");
    var stats = player.GetComponent<PlayerStats>();
    var dash = player.GetComponent<Dash>();
    // The shield is looked up fresh each time and may have left the scene; it then prints as
    // "gone".
    var shield = player.transform.Find("Shield")?.GetComponent<ShieldController>();
    Print($"player {player.transform.position}  legs {Yaw(player.transform.Find("Legs"))}  head {Yaw(head)}  health {stats.health} bar {stats.healthBar.value:F2}"
        + $"  dash {dash.dashText.text} slider {dash.dashSlider.value:F2}  shield {(shield == null ? "gone" : shield.health.ToString())}");
    foreach (var hand in new[] { "LeftHand", "RightHand" })
    {
        // A hand with no current weapon prints an empty name and an empty clip.
        var weapon = head.Find(hand).GetComponent<ShootController>().currentWeapon;
        Print($"{hand} {weapon?.gameObject.name} clip {weapon?.currentClipSize}/{weapon?.clipSize}");
    }
    var camera = Camera.main.gameObject;
    Print($"camera {camera.transform.position}");
    // Only root objects are listed, so children such as the hands, legs or canvas bars never show
    // in the enemy or others lines.
    var roots = Engine.objects.Where(o => o.transform.parent == null).ToList();
    foreach (var enemy in roots.Select(o => o.GetComponent<EnemyStats>()).Where(e => e != null))
    {
        var effects = enemy.effects;
        Print($"enemy {enemy.transform.position}  health {enemy.health:F1}  bar {(enemy.healthBar.gameObject.activeSelf ? enemy.healthBar.value.ToString("F2") + " facing " + enemy.healthBar.transform.rotation.eulerAngles : "hidden")}"
            + $"  {enemy.GetComponent<Renderer>().material.name}  freeze {effects?[EffectType.Freeze].duration ?? 0:F2}  burn {effects?[EffectType.Burn].duration ?? 0:F2}"
            + (enemy.GetComponent<EnemyMovement>().isLunging ? "  lunging" : ""));
    }
    var others = roots.Where(o => o != player && o != camera && o.GetComponent<EnemyStats>() == null);
    // Equal names are grouped, so three spark clones print as "Spark(Clone) x3".
    Print("others: " + string.Join(", ", others.GroupBy(o => o.name).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key)));
}

static void Print(string text)
{
    System.Console.WriteLine("  " + text);
}

static string Yaw(Transform t)
{
    // Only the yaw is shown, rounded to whole degrees in [0, 360).
    return t.rotation.eulerAngles.y.ToString("F0");
}
