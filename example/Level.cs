/*
 * Builds the whole playable level in code on a fresh scene: the game and UI managers with their
 * panels, the intro, the hero and his prefabs, the camera, and then the pickups, signs and broken
 * objects placed along the way. Every object made through Thing, and so through Place, Pickup and
 * MakeBug, is kept in things, which the screen printout walks. The stub engine sends Awake as soon
 * as a component is added to an active scene object, so the order of creation decides what each
 * script can see when it wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level, built in code as the engine's scene and inspector would have wired it. There is no art:
/// names stand in for it. The way runs left to right along y 0; see the map in the README.
/// </summary>
public class Level
{
    /// <summary>
    /// Every object placed with Thing, in creation order. Screen.Show prints the active ones from
    /// this list, so objects made with new GameObject directly, such as the hero, the camera and
    /// the UI, never appear in it.
    /// </summary>
    public readonly List<GameObject> things = new List<GameObject>();
    /// <summary>
    /// Bugs by name, filled by MakeBug; a reused name would overwrite the earlier entry. Its values
    /// seed game.gameBugs.
    /// </summary>
    public readonly Dictionary<string, Bug> bugs = new Dictionary<string, Bug>();
    /// <summary>
    /// The six pillars in order Pillar1 to Pillar6; only the first one holds links to the other
    /// five and to the gate.
    /// </summary>
    public readonly List<InstantiatePillar> pillars = new List<InstantiatePillar>();
    public readonly GameManager game;
    public readonly UIManager ui;
    public readonly Spawn spawn;
    public readonly PlayerController hero;
    public readonly Camera cam;

    public Level()
    {
        // Clears the engine's scene, pending destroys, coroutines, trigger contacts, input, time
        // and the quit flag, so each Level starts from nothing.
        Host.NewScene();
        // AddComponent wakes the GameManager at once, so its Awake, if it has one, runs before any
        // of the fields below are set.
        game = new GameObject("GameManager").AddComponent<GameManager>();
        ui = new GameObject("UIManager").AddComponent<UIManager>();
        ui.interactionsPanel = Hidden("FixBar");
        ui.commands = Images("Scale", "Rotate", "Destroy", "Material", "ChangeState");
        ui.powersPanel = Hidden("PowersBar");
        ui.powers = Images("Copy", "AddForce");
        ui.baloon = Images("Balloon")[0];
        // The balloon is hidden by disabling its image and label; Screen.Show prints it only while
        // ui.baloon.enabled is true.
        ui.baloon.enabled = false;
        ui.baloonText = Label("BalloonText", "");
        ui.baloonText.enabled = false;
        ui.healthBar = Images("HealthBar")[0];
        // Screen names the bar's colour by its green channel alone, so Color.green prints as
        // green.
        ui.healthBar.color = Color.green;
        ui.healthText = Label("HealthText", "4K");
        ui.deathPanel = Hidden("DeathPanel");
        ui.deathText = Label("DeathText", "");
        ui.winPanel = Hidden("WinPanel");
        ui.finalBaloon = Hidden("FinalBalloon");
        ui.winText = Label("WinText", "WinText");

        spawn = new GameObject("Intro").AddComponent<Spawn>();
        spawn.panel = Images("Panel")[0];
        // Black at full alpha with the promo at alpha 0. The intro line on the screen shows while
        // the panel or the promo has any alpha or the credits object is active.
        spawn.panel.color = Color.black;
        spawn.promo = Images("Promo")[0];
        spawn.promo.color = new Color(1, 1, 1, 0);
        spawn.credits = new GameObject("Credits");

        // The hero starts inactive: Spawn shows him at the end of the intro.
        var heroObject = new GameObject("Hero") { tag = "Player" };
        // Deactivating before adding components keeps Awake from running now; it runs when the
        // object is activated, by which time the hero's fields below are all set.
        heroObject.SetActive(false);
        heroObject.AddComponent<Rigidbody2D>();
        heroObject.AddComponent<BoxCollider2D>();
        hero = heroObject.AddComponent<PlayerController>();
        hero.stringToSay = new List<string>();
        hero.frontSprite = new GameObject("HeroFront");
        hero.backSprite = Hidden("HeroBack");
        // Host.Prefab objects are outside the scene, so they get no Awake, no frames and are not
        // found by FindObjectsOfType; only their instantiated copies take part.
        hero.playerCopy = Host.Prefab("Copy");
        hero.playerCopy.tag = "Player";
        hero.playerCopy.AddComponent<BoxCollider2D>();
        hero.playerCopy.AddComponent<PlayerCopy>();
        game.player = hero;
        // A particle burst that ends by itself after a second, as a particle system would.
        game.particle = Host.Prefab("Burst");
        game.particle.AddComponent<PlayerCopy>().lifeTime = 1;
        game.interference = new GameObject("Interference").AddComponent<MeshRenderer>();
        game.interference.material = new Material("Interference");

        cam = new GameObject("Camera").AddComponent<Camera>();
        // z -10 sets the camera back from the z 0 plane where everything is placed; the screen
        // prints this z.
        cam.transform.position = new Vector3(0, 0, -10);
        cam.gameObject.AddComponent<CameraRig>().cam = cam;

        Place<InstanciateObjects>("Spawner", 0, -2, 1);
        Place<TextArea>("Sign", 3, 0, 1).messages = new List<string> { "Where am I? Everything here looks... wrong.", "''Stand by a broken object and open the fix bar''" };
        Pickup("ScaleBook", 6, "SCALE", "''You obtained the knowledge to scale objects to their right size''");

        var well = MakeBug("Well", 10, 0, 3);
        // The range box is scaled by localScale: at 0.5 the well's range of 3 spans 1.5, x 9.25 to
        // 10.75, and its unit polygon box spans 0.5.
        well.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        well.scaleProblem = well.firstWaterWell = true;
        well.rightScale = new Vector3(1, 1, 1);

        var tree = MakeBug("Tree", 15, 0, 3);
        tree.transform.localEulerAngles = new Vector3(0, 0, 90);
        tree.rotationProblem = tree.firstTree = true;

        Pickup("DestroyBook", 19, "DESTROY", "''You obtained the knowledge to destroy what should not be there''");
        var ghost = MakeBug("Ghost", 23, 0, 3);
        ghost.gameObject.AddComponent<SpriteRenderer>();
        ghost.toDestroy = ghost.wakawaka = true;

        Pickup("MaterialBook", 27, "MATERIAL", "''You obtained the knowledge to give objects their right material''");
        var house = MakeBug("House", 31, 0, 3);
        house.gameObject.AddComponent<MeshRenderer>().material = new Material("Missing");
        house.missingMaterialProblem = house.firstMaterialHouse = true;
        house.rightMaterial = new Material("Brick");

        var tube = MakeBug("Tube", 37, 0, 3);
        // At 1.5 the tube's range of 3 spans 4.5, x 34.75 to 39.25.
        tube.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        tube.transform.localEulerAngles = new Vector3(0, 0, 45);
        tube.scaleProblem = tube.rotationProblem = tube.marioTube = true;
        tube.rightScale = new Vector3(1, 1, 1);

        // The block goes up onto its pillar; the rock on its right blocks a push to the right.
        var block = MakeBug("Block", 44, 2, 4);
        block.canAddForce = true;
        block.pillar = Thing("BlockPillar", 44, 3);
        Thing("Rock", 45, 2).AddComponent<BoxCollider2D>();
        block.wallToOpen = Thing("Wall", 48, 0);

        // One open and one closed material, shared by all six pillars.
        var open = new Material("Open");
        var closed = new Material("Closed");
        for (int i = 0; i < 6; i++)
        {
            // x is 52, 54 or 56 in both rows: i 0 to 2 lie on y 0, i 3 to 5 on y -3, so i 4 is
            // Pillar5 at (54, -3).
            var pillar = Place<InstantiatePillar>("Pillar" + (i + 1), 52 + 2 * (i % 3), i < 3 ? 0 : -3, 1);
            pillar.gameObject.AddComponent<MeshRenderer>();
            pillar.open = open;
            pillar.closed = closed;
            pillars.Add(pillar);
        }
        pillars[0].pillar2 = pillars[1];
        pillars[0].pillar3 = pillars[2];
        pillars[0].pillar4 = pillars[3];
        pillars[0].pillar5 = pillars[4];
        pillars[0].pillar6 = pillars[5];
        pillars[0].gate = Thing("Gate", 59, 0);

        Pickup("ChangeStateBook", 62, "CHANGE STATE", "''You obtained the knowledge to change the state of things''");
        var finalSign = Place<TextArea>("FinalSign", 66, 0, 1);
        finalSign.finalText = true;
        finalSign.messages = new List<string>();
        // Taken before the boss is made, so the boss is the only bug not in game.gameBugs.
        game.gameBugs = new List<Bug>(bugs.Values);

        var boss = MakeBug("Boss", 70, 0, 3);
        boss.boss = boss.changeStateProblem = true;
        // Screen prints this speed and the triggers later set on the animator.
        boss.gameObject.AddComponent<Animator>().speed = 0;
    }

    /// <summary>
    /// An inactive object: behaviours added to it get no Awake, and Screen skips its panel, until
    /// it is activated.
    /// </summary>
    static GameObject Hidden(string name)
    {
        var hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    /// <summary>
    /// One active GameObject with an enabled Image per name, in the order given; callers take [0]
    /// when they need a single image.
    /// </summary>
    static List<Image> Images(params string[] names)
    {
        var images = new List<Image>();
        foreach (var name in names)
        {
            images.Add(new GameObject(name).AddComponent<Image>());
        }
        return images;
    }

    static Text Label(string name, string text)
    {
        var label = new GameObject(name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Creates a scene object at (x, y, 0) and records it in things.
    /// </summary>
    GameObject Thing(string name, float x, float y)
    {
        var thing = new GameObject(name);
        thing.transform.position = new Vector3(x, y, 0);
        things.Add(thing);
        return thing;
    }

    /// <summary>A script on a thing with a trigger box, size by size, for its range.</summary>
    T Place<T>(string name, float x, float y, float size) where T : MonoBehaviour, new()
    {
        var thing = Thing(name, x, y);
        // The trigger is added before T, so T's Awake, run by AddComponent, already finds its
        // range collider.
        var range = thing.AddComponent<BoxCollider2D>();
        range.isTrigger = true;
        range.size = new Vector2(size, size);
        return thing.AddComponent<T>();
    }

    void Pickup(string name, float x, params string[] lines)
    {
        // Each line given becomes one message of the pickup, in order.
        Place<NewAbility>(name, x, 0, 1).message = new List<string>(lines);
    }

    Bug MakeBug(string name, float x, float y, float range)
    {
        var bug = Place<Bug>(name, x, y, range);
        // A non-trigger unit box besides the trigger range; the host pairs two colliders only when
        // at least one of them is a trigger.
        bug.gameObject.AddComponent<PolygonCollider2D>();
        bugs[name] = bug;
        return bug;
    }
}
