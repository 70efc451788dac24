/*
 * Runs the level as a text game: Main builds a Level, then for each line on standard input
 * Commands.Run turns it into frames of input for the host, and Screen.Show prints the state that
 * results. A line that cannot be read runs no frame and goes to standard error; otherwise the line
 * is echoed after "> " and followed by the screen. Input ends at the end of the stream or once the
 * game sets Host.Quit, which also cuts short any frames still to run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Reads typed commands, one a line, plays each as the player's keys and prints the screen.</summary>
public static class Program
{
    public static void Main()
    {
        // Invariant culture makes the numbers Screen prints use a dot as decimal point whatever
        // the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var level = new Level();
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line))
            {
                Console.Error.WriteLine("cannot read: " + line);
                continue;
            }
            Console.WriteLine("> " + line);
            Console.WriteLine(Screen.Show(level));
        }
        if (Host.Quit)
        {
            Console.WriteLine("The game quit.");
        }
    }
}

public static class Commands
{
    /// <summary>
    /// The names accepted as a whole line; any other line must be wait or an axis.
    /// </summary>
    static readonly string[] buttons = { "OpenBar", "Fire1", "Submit", "Cancel" };

    /// <summary>
    /// <c>Horizontal V [S]</c> and <c>Vertical V [S]</c> hold that axis at V for S seconds (one frame by
    /// default), its button down on the first frame; a button's name presses it for one frame;
    /// <c>wait S</c> lets S seconds pass. Then one frame with no input runs. False for a line it cannot read.
    /// </summary>
    public static bool Run(string line)
    {
        // Dropping empty entries allows repeated spaces; an empty line gives no words and is
        // rejected.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float value = 0, seconds = 0;
        if (words.Length == 1 && buttons.Contains(words[0]))
        {
            Hold(1, null, 0, words[0]);
        }
        else if (words.Length == 2 && words[0] == "wait" && Number(words[1], out seconds) && seconds >= 0)
        {
            // With Time.deltaTime at 0.02, wait 1 runs 50 frames; wait 0 runs none here, leaving
            // only the blank frame below.
            Hold(Frames(seconds), null, 0, null);
        }
        else if ((words.Length == 2 || words.Length == 3) && (words[0] == "Horizontal" || words[0] == "Vertical")
            && Number(words[1], out value) && Math.Abs(value) <= 1 && (words.Length == 2 || Number(words[2], out seconds) && seconds >= 0))
        {
            // Two words leave seconds at 0, which Math.Max turns into one frame. With a 0.02 s
            // frame, Horizontal 0.5 0.1 holds the axis at 0.5 for 5 frames, with the Horizontal
            // button down only in the first.
            Hold(Math.Max(1, Frames(seconds)), words[0], value, words[0]);
        }
        else
        {
            return false;
        }
        // Every accepted command ends with a frame of no input, so the scripts see the axis and
        // buttons released before the screen is printed.
        Hold(1, null, 0, null);
        return true;
    }

    static bool Number(string word, out float number) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number);

    /// <summary>
    /// Rounded to a whole frame count; a duration under half a frame gives 0.
    /// </summary>
    static int Frames(float seconds) => (int)Math.Round(seconds / Time.deltaTime);

    static void Hold(int frames, string axis, float value, string button)
    {
        // Stops as soon as the game quits, so no frame runs after Application.Quit.
        for (int i = 0; i < frames && !Host.Quit; i++)
        {
            var axes = new Dictionary<string, float>();
            if (axis != null)
            {
                axes[axis] = value;
            }
            // The button goes down only on the first frame; later frames carry just the axis.
            Host.SetInput(axes, i == 0 && button != null ? new[] { button } : new string[0]);
            Host.Frame();
        }
    }
}

/// <summary>What the screen would show, in a few lines of text.</summary>
public static class Screen
{
    /// <summary>
    /// Builds the text top to bottom: time and camera, the hero if active, the balloon, the two
    /// bars, the intro, death and win panels, interference, a line per active bug, and last every
    /// other active thing and each player copy on one comma-separated line with no newline after
    /// it.
    /// </summary>
    public static string Show(Level level)
    {
        var ui = level.ui;
        var hero = level.hero;
        var screen = new StringBuilder();
        screen.AppendLine($"time {Time.time:0.00}s  camera {At(level.cam.transform.position)} z {level.cam.transform.position.z}");
        if (hero.gameObject.activeSelf)
        {
            // The front sprite is shown if it is active, else the back one; a negative x scale on
            // that sprite prints left.
            var sprite = hero.frontSprite.activeSelf ? hero.frontSprite : hero.backSprite;
            screen.AppendLine($"hero {At(hero.transform.position)} {hero.playerState} hp {hero.hp} {ui.healthText.text} bar {Name(ui.healthBar.color)}"
                + $"  sprite {(sprite == hero.frontSprite ? "front" : "back")} facing {(sprite.transform.localScale.x < 0 ? "left" : "right")}");
        }
        if (ui.baloon.enabled)
        {
            screen.AppendLine("balloon: " + ui.baloonText.text);
        }
        Panel(screen, "fix bar", ui.interactionsPanel, ui.commands);
        Panel(screen, "powers", ui.powersPanel, ui.powers);
        if (level.spawn.panel.color.a > 0 || level.spawn.promo.color.a > 0 || level.spawn.credits.activeSelf)
        {
            screen.AppendLine($"intro: panel alpha {level.spawn.panel.color.a:0.00}, promo alpha {level.spawn.promo.color.a:0.00}{(level.spawn.credits.activeSelf ? ", credits" : "")}");
        }
        if (ui.deathPanel.activeSelf)
        {
            screen.AppendLine("DEATH: " + ui.deathText.text);
        }
        if (ui.winPanel.activeSelf)
        {
            screen.AppendLine($"WIN: {ui.winText.text}{(ui.finalBaloon.activeSelf ? ", final balloon" : "")}");
        }
        // GetFloat gives 0 for a value never set, so this prints 0.00 until the game sets it.
        screen.AppendLine($"interference {level.game.interference.material.GetFloat("_intencity"):0.00}");
        var others = new List<string>();
        // t && drops things the game destroyed, which the list still holds; inactive ones are
        // skipped too.
        foreach (var thing in level.things.Where(t => t && t.activeSelf))
        {
            if (thing.TryGetComponent(out Bug bug))
            {
                screen.AppendLine($"{thing.name} {At(thing.transform.position)} {Bug(bug)}");
            }
            else
            {
                // Only pillars can print pressed, when their triggered flag is set.
                var pressed = thing.TryGetComponent(out InstantiatePillar pillar) && pillar.triggered;
                others.Add($"{thing.name} {At(thing.transform.position)}{(pressed ? " pressed" : "")}");
            }
        }
        // Only active scene objects are searched, so the prefabs never print; their clones with a
        // PlayerCopy do, with names such as Copy(Clone).
        others.AddRange(UnityEngine.Object.FindObjectsOfType<PlayerCopy>().Select(c => $"{c.gameObject.name} {At(c.transform.position)}"));
        screen.Append(string.Join(", ", others));
        return screen.ToString();
    }

    /// <summary>
    /// Two decimals; adding 0.0 turns a negative zero into zero, so -0.001 prints as 0 rather than
    /// -0.
    /// </summary>
    static string At(Vector3 position) => $"({Math.Round(position.x, 2) + 0.0}, {Math.Round(position.y, 2) + 0.0})";

    /// <summary>
    /// Only the green channel is read, compared exactly: 1 is green, 0 red, 0.5 orange, any other
    /// value yellow.
    /// </summary>
    static string Name(Color color) =>
        color.g == 1 ? "green" : color.g == 0 ? "red" : color.g == 0.5f ? "orange" : "yellow";

    static void Panel(StringBuilder screen, string name, GameObject panel, List<Image> entries)
    {
        if (panel.activeSelf)
        {
            // Entries on inactive objects are left out and enabled ones are bracketed, so an
            // enabled Scale and a disabled Rotate print as [Scale] Rotate.
            var shown = entries.Where(e => e.gameObject.activeSelf).Select(e => e.enabled ? $"[{e.gameObject.name}]" : e.gameObject.name);
            screen.AppendLine($"{name}: {string.Join(" ", shown)}");
        }
    }

    static string Bug(Bug bug)
    {
        var open = new (bool, string)[]
        {
            (bug.scaleProblem, "scale"), (bug.rotationProblem, "rotation"), (bug.missingMaterialProblem, "material"),
            (bug.toDestroy, "destroy"), (bug.changeStateProblem, "change state"), (bug.canAddForce, "push"),
        }.Where(p => p.Item1).Select(p => p.Item2).ToList();
        // done hides the flags; otherwise they print in the order above, so the new level's tree
        // shows needs rotation; scale 1 rotation 90, and a bug with no flag set shows just needs.
        var text = (bug.done ? "done" : "needs " + string.Join(", ", open))
            + $"; scale {bug.transform.localScale.x:0.##} rotation {bug.transform.localEulerAngles.z:0.##}";
        if (bug.TryGetComponent(out MeshRenderer mesh))
        {
            text += " material " + mesh.material.name;
        }
        if (bug.TryGetComponent(out SpriteRenderer sprite))
        {
            text += " sprite " + (sprite.enabled ? "shown" : "hidden");
        }
        if (bug.TryGetComponent(out Animator animator))
        {
            // Triggers print in the order SetTrigger added them.
            text += $" animator speed {animator.speed} triggers [{string.Join(" ", animator.triggers)}]";
        }
        return text;
    }
}
