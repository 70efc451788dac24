/*
 * xUnit tests that build the example's level and drive it only through typed lines passed to
 * Commands.Run, then check the hero, the UI, the bugs and Host. Play runs lines and fails on any
 * line that Run does not accept. Go does the same but presses Submit through the hero's queued
 * speech before and after each line. The step arrays are prefixes of one route and must be played
 * in order: toWell, fixWell, fixTree, then fixGhostAndHouse. Each later array assumes the hero
 * stands where the previous one left him.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The scene is shared, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test builds the example's level and plays it with the example's typed commands.</summary>
public class GameTests
{
    // The intro, the sign and the Scale pickup, then on to the well.
    static readonly string[] toWell = { "wait 22", "Horizontal 1 1", "Horizontal 1 1", "Horizontal 1 0.5" };
    /// <summary>
    /// Submits with the fix bar's first entry highlighted, Scale, the only command known when the
    /// hero reaches the well.
    /// </summary>
    static readonly string[] fixWell = { "OpenBar", "Submit" };
    /// <summary>
    /// With Scale and Rotate known, one Vertical -1 moves the highlight to Rotate, the fix the tree
    /// test expects.
    /// </summary>
    static readonly string[] fixTree = { "Horizontal 1 0.5", "OpenBar", "Vertical -1", "Submit" };
    // The Destroy pickup and the ghost, the Material pickup and the house.
    static readonly string[] fixGhostAndHouse =
    {
        "Horizontal 1 1", "Horizontal 1 0.5", "OpenBar", "Vertical -1", "Submit",
        "Horizontal 1 1", "Horizontal 1 0.5", "OpenBar", "Vertical -1", "Submit",
    };
    // From the well past the Destroy, Material and ChangeState pickups, fixing nothing.
    static readonly string[] toChangeStateBook = { "Horizontal 1 1", "Horizontal 1 1", "Horizontal 1 4" };

    /// <summary>
    /// xUnit makes a new GameTests for each test, so every test starts from a freshly built level.
    /// </summary>
    readonly Level level = new Level();

    PlayerController hero => level.hero;

    void Play(params string[] lines)
    {
        foreach (var line in lines)
        {
            // The line is the failure message, so a rejected command names itself.
            Assert.True(Commands.Run(line), line);
        }
    }

    /// <summary>Plays the lines, reading through whatever the hero has to say before and after each.</summary>
    void Go(params string[] lines)
    {
        // Clears any speech still queued from earlier steps, so the first line is not swallowed by
        // a balloon.
        Read();
        foreach (var line in lines)
        {
            Play(line);
            Read();
        }
    }

    void Read()
    {
        // Needs both conditions. Talking with an empty queue ends the loop, so Read never presses
        // Submit on nothing to say.
        while (hero.playerState == PlayerState.Talking && hero.stringToSay.Count > 0)
        {
            Play("Submit");
        }
    }

    /// <summary>
    /// Single throws on zero or several matches, so the name must be unique among level.things.
    /// </summary>
    GameObject Thing(string name) => level.things.Single(t => t.name == name);

    /// <summary>
    /// Matches clones by object name, e.g. "Copy(Clone)" or "Burst(Clone)".
    /// </summary>
    PlayerCopy[] Clones(string name) => Object.FindObjectsOfType<PlayerCopy>().Where(c => c.gameObject.name == name).ToArray();

    [Fact]
    public void TheIntroFadesThenTheHeroAppearsAfterABurst()
    {
        // One second in, the panel is partway through its fade and the credits are still up.
        Play("wait 1");
        Assert.InRange(level.spawn.panel.color.a, 0.01f, 0.99f);
        Assert.True(level.spawn.credits.activeSelf);
        Play("wait 13");
        Assert.False(level.spawn.credits.activeSelf);
        Assert.Equal(1f, level.spawn.promo.color.a);
        // At 1 + 13 + 7.66 = 21.66 s both fades are over and one burst exists, but the hero
        // appears 0.2 s later. The "wait 22" that starts most tests lands after that.
        Play("wait 7.66");
        Assert.Equal((0f, 0f), (level.spawn.panel.color.a, level.spawn.promo.color.a));
        Assert.Single(Clones("Burst(Clone)"));
        Assert.False(hero.gameObject.activeSelf);
        Play("wait 0.2");
        Assert.True(hero.gameObject.activeSelf);
    }

    [Fact]
    public void TheAxesMoveTheHeroTurnHisSpriteAndTheCameraFollows()
    {
        Play("wait 22", "Horizontal -1 0.5");
        // With precision 2 the asserts round to two decimals, since 0.5 s is 25 frames of 0.02.
        // The values -5 and 3 fit a start at the origin and 10 units a second.
        Assert.Equal(-5, hero.transform.position.x, 2);
        Assert.True(hero.frontSprite.activeSelf);
        // A scale of -1 on x mirrors the front sprite to face left.
        Assert.Equal(-1f, hero.frontSprite.transform.localScale.x);
        Play("Vertical 1 0.3");
        Assert.Equal(3, hero.transform.position.y, 2);
        Assert.True(hero.backSprite.activeSelf);
        Assert.False(hero.frontSprite.activeSelf);
        var camera = level.cam.transform.position;
        Assert.Equal((hero.transform.position.x, hero.transform.position.y, -10f), (camera.x, camera.y, camera.z));
    }

    [Fact]
    public void ASignStopsTheHeroAndSubmitStepsThroughItsLines()
    {
        Play("wait 22", "Horizontal 1 1");
        // A full second to the right stops at 2.2, where the sign's speech begins.
        Assert.Equal(2.2, hero.transform.position.x, 2);
        Assert.Equal("Where am I? Everything here looks... wrong.", level.ui.baloonText.text);
        Play("Horizontal 1 0.5", "Submit");
        // The extra half second of Horizontal moves nothing while the sign is talking.
        Assert.Equal(2.2, hero.transform.position.x, 2);
        Assert.Equal("''Stand by a broken object and open the fix bar''", level.ui.baloonText.text);
        Play("Submit");
        Assert.False(level.ui.baloon.enabled);
        Assert.Equal(PlayerState.Idle, hero.playerState);
    }

    [Fact]
    public void PickupsAndTheWellUnlockTheCommandsInOrder()
    {
        Go("wait 22", "Horizontal 1 1");
        // Played without Read, so the pickup's "SCALE" line is still in the balloon when checked.
        Play("Horizontal 1 1");
        Assert.Equal("SCALE", level.ui.baloonText.text);
        Assert.Equal(new[] { "Scale" }, level.ui.activeCommands.Select(c => c.gameObject.name));
        Go("Horizontal 1 0.5");
        Go(fixWell);
        Assert.Equal(new[] { "Scale", "Rotate" }, level.ui.activeCommands.Select(c => c.gameObject.name));
    }

    [Fact]
    public void TheFixBarAppliesTheHighlightedFixWhichStaysWithinTheUnlockedOnes()
    {
        Go(toWell);
        Play("OpenBar");
        Assert.True(level.ui.interactionsPanel.activeSelf);
        Assert.Equal(PlayerState.Interacting, hero.playerState);
        Play("Cancel");
        Assert.False(level.ui.interactionsPanel.activeSelf);
        Assert.Equal(PlayerState.Idle, hero.playerState);
        // One command known: the highlight cannot go below Scale.
        Play("OpenBar", "Vertical -1", "Submit");
        // Bugs are looked up by name.
        var well = level.bugs["Well"];
        Assert.True(well.done);
        Assert.Equal(1f, well.transform.localScale.x);
        Assert.Equal("Now that’s a well where you can fall in!", level.ui.baloonText.text);
        Assert.Contains(Clones("Burst(Clone)"), b => b.transform.position.x == 10 && b.transform.position.z == -5);
        Go("Horizontal 1 0.5", "OpenBar", "Vertical -1", "Vertical -1");
        // With two commands known, a second Vertical -1 leaves the highlight on Rotate. The
        // enabled flags mark the highlighted entry.
        Assert.Equal(new[] { false, true }, level.ui.activeCommands.Select(c => c.enabled));
        Play("Submit");
        Assert.True(level.bugs["Tree"].done);
        Assert.Equal(0f, level.bugs["Tree"].transform.localEulerAngles.z);
        // Two right fixes leave hp at 4. The wrong-fix test shows each wrong fix costs one, and
        // the fourth kills.
        Assert.Equal(4, hero.hp);
    }

    [Fact]
    public void TwoKindsOfFixUnlockTheCopyAndFourUnlockAddForce()
    {
        Go(toWell);
        Go(fixWell);
        // Played without Read, so the unlock line "INSTANTIATE" is still queued.
        Play(fixTree);
        Assert.Equal(new[] { "Copy" }, level.ui.activePowers.Select(p => p.gameObject.name));
        Assert.Contains("INSTANTIATE", hero.stringToSay);
        // Leaves out the last Submit and plays it without Read, so "ADD FORCE" can still be found
        // in the queue.
        Go(fixGhostAndHouse[..^1]);
        Play("Submit");
        Assert.Equal(new[] { "Copy", "AddForce" }, level.ui.activePowers.Select(p => p.gameObject.name));
        Assert.Contains("ADD FORCE", hero.stringToSay);
    }

    [Fact]
    public void ACopyStandsWhereTheHeroIsUntilItsLifeTimeEnds()
    {
        Go(toWell);
        Go(fixWell);
        Go(fixTree);
        Play("Fire1", "Submit");
        var copy = Assert.Single(Clones("Copy(Clone)"));
        Assert.Equal(hero.transform.position.x, copy.transform.position.x);
        // The copy carries the Player tag.
        Assert.Equal("Player", copy.gameObject.tag);
        // Ten seconds is past the copy's lifetime.
        Play("wait 10");
        Assert.Empty(Clones("Copy(Clone)"));
    }

    [Fact]
    public void AddForcePushesTheBlockOntoItsPillarButNotIntoTheRock()
    {
        Go(toWell);
        Go(fixWell);
        Go(fixTree);
        Go(fixGhostAndHouse);
        var block = level.bugs["Block"].transform;
        // From its left the push would go right, into the rock.
        Go("Vertical 1 0.2", "Horizontal 1 1.1", "Fire1", "Vertical -1", "Submit");
        Assert.False(hero.addForceNow);
        // The block stays at (44, 2), and the push flag is cleared anyway.
        Assert.Equal((44f, 2f), (block.position.x, block.position.y));
        // From below it goes up, onto the pillar.
        Go("Vertical -1 0.2", "Horizontal 1 0.2", "Fire1", "Submit");
        Assert.Equal((44f, 3f), (block.position.x, block.position.y));
        Assert.True(level.bugs["Block"].done);
        Assert.False(Thing("Wall").activeSelf);
    }

    [Fact]
    public void ThreeHeldPillarsOpenTheGateUntilFiveSecondsAfterOneIsLetGo()
    {
        Go(toWell);
        Go(fixWell);
        Go(fixTree);
        // Two copies are left on the first two pillars, and the hero stands on the third.
        Go("Vertical 1 0.2", "Horizontal 1 3.68", "Vertical -1 0.2", "Fire1", "Submit", "Horizontal 1 0.2", "Fire1", "Submit", "Horizontal 1 0.2");
        Assert.Equal(new[] { true, true, true, false, false, false }, level.pillars.Select(p => p.triggered));
        // An inactive Gate object is the open gate.
        Assert.False(Thing("Gate").activeSelf);
        // By now the copies have expired and the first pillar is released, yet the gate is still
        // open.
        Play("wait 10");
        Assert.False(level.pillars[0].triggered);
        Assert.False(Thing("Gate").activeSelf);
        Play("wait 5");
        Assert.True(Thing("Gate").activeSelf);
    }

    [Fact]
    public void WrongFixesLowerTheResolutionUntilTheGameCrashes()
    {
        Go(toWell);
        Go(fixWell);
        Go("Horizontal 1 0.5");
        // Scale, highlighted, is the wrong fix for the tree.
        foreach (var (label, colour, interference) in new[] { ("1080p", Color.yellow, 0.01f), ("420p", new Color(1, 0.5f, 0), 0.02f), ("144p", Color.red, 0.03f) })
        {
            Play("OpenBar", "Submit");
            Assert.Equal((label, colour), (level.ui.healthText.text, level.ui.healthBar.color));
            // Compared to three decimals.
            Assert.Equal(interference, level.game.interference.material.GetFloat("_intencity"), 3);
        }
        Play("OpenBar", "Submit");
        Assert.Equal(PlayerState.Dead, hero.playerState);
        // One second after death the countdown starts at 5. Quit is set by seven seconds, not at
        // one.
        Play("wait 1");
        Assert.Equal("Game over, you lost. The game will crash in 5...", level.ui.deathText.text);
        Assert.False(Host.Quit);
        Play("wait 6");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void ChangeStateOnAnythingButTheBossCostsHp()
    {
        Go(toWell);
        Go(fixWell);
        Go(toChangeStateBook);
        // Scale, Rotate, Destroy, Material and ChangeState are known, so four Vertical -1 reach
        // ChangeState. Using it here takes hp from 4 to 3.
        Go("Horizontal -1 2.4", "OpenBar", "Vertical -1", "Vertical -1", "Vertical -1", "Vertical -1", "Submit");
        Assert.Equal(3, hero.hp);
        Assert.False(level.bugs["Tube"].done);
    }

    [Fact]
    public void TheTubeIsDoneOnlyWithBothFixesAndAKindOfFixCountsOnce()
    {
        Go(toWell);
        Go(fixWell);
        // The Scale fix clears the tube's scale problem but does not finish it.
        Go("Vertical 1 0.2", "Horizontal 1 2.68", "OpenBar", "Submit");
        var tube = level.bugs["Tube"];
        Assert.False(tube.scaleProblem);
        Assert.False(tube.done);
        Assert.Equal(3, level.game.bugForPowers);
        // Scaled down, its range no longer reaches the hero.
        Go("Vertical -1 0.2", "OpenBar", "Vertical -1", "Submit");
        Assert.True(tube.done);
        // bugForPowers drops from 3 to 2 only with Rotate. The Scale fix on the tube repeats the
        // kind already used at the well.
        Assert.Equal(2, level.game.bugForPowers);
    }

    [Fact]
    public void TheFinalSignSaysItsFirstLineWithFewerThanFiveCommands()
    {
        // Skips every pickup, so no commands are known at the final sign.
        Go("wait 22", "Vertical 1 0.2", "Horizontal 1 6.4", "Vertical -1 0.2");
        Play("Horizontal 1 1");
        Assert.StartsWith("A dead boss? I don’t have the knowledge", level.ui.baloonText.text);
    }

    [Fact]
    public void WakingTheBossWithEveryBugDoneGivesTheGoodEnding()
    {
        Go(toWell);
        Go(fixWell);
        Go(fixTree);
        Go(fixGhostAndHouse);
        Go("Horizontal 1 0.6", "OpenBar", "Vertical 1", "Vertical 1", "Vertical 1", "Submit", "OpenBar", "Vertical -1", "Submit");
        Go("Horizontal 1 0.7", "Fire1", "Vertical -1", "Submit");
        Go("Horizontal 1 1.8", "Horizontal 1 0.4", "Horizontal 1 0.4", "OpenBar", "Vertical -1", "Vertical -1", "Vertical -1", "Submit", "wait 3");
        Assert.True(level.ui.winPanel.activeSelf);
        // Alive is the only trigger recorded on the boss animator, with no Attack.
        Assert.Equal(new[] { "Alive" }, level.bugs["Boss"].bossAnim.triggers);
        // Submit with nothing left to say removes nothing and throws nothing.
        var errors = new System.IO.StringWriter();
        // Standard error is swapped for a writer, so any message from this Submit would show up as
        // text.
        var stderr = System.Console.Error;
        System.Console.SetError(errors);
        Play("Submit");
        System.Console.SetError(stderr);
        Assert.Equal("", errors.ToString());
        // The good ending also sets the quit flag within seven seconds.
        Play("wait 7");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void WakingTheBossWithABugLeftGetsTheHeroKilled()
    {
        Go(toWell);
        Go(fixWell);
        Go(toChangeStateBook);
        Play("Horizontal 1 0.4");
        Assert.Equal("A dead boss is the most useless thing in this whole game, and it is FULL of useless things!", level.ui.baloonText.text);
        Go("Horizontal 1 0.4", "OpenBar", "Vertical -1", "Vertical -1", "Vertical -1", "Vertical -1", "Submit");
        // The hero holds still while the boss wakes.
        var x = hero.transform.position.x;
        Play("Horizontal 1 1");
        // Holding right for a full second leaves x unchanged while the boss wakes.
        Assert.Equal(x, hero.transform.position.x);
        Go("wait 2");
        // With a bug left, the boss plays Attack after Alive and the hero dies.
        Assert.Equal(new[] { "Alive", "Attack" }, level.bugs["Boss"].bossAnim.triggers);
        Assert.Equal(PlayerState.Dead, hero.playerState);
        Play("wait 7");
        Assert.True(Host.Quit);
    }
}
