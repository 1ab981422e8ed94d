/*
 * Builds the menu scene and the game scene out of objects and components wired by hand, and
 * carries out text commands as key holds, frame waits, button clicks, typed text, volume changes
 * and a character picture of the view. Start registers Menu and Game as scenes 0 and 1 and loads
 * scene 0. Each scene builder refills the shared button table and sets the input field or slider
 * that Command reads. A button works only while its shown test holds. Game calls Prefabs for the
 * level's pieces, which leave the scene and reach LevelGenerator through Palette. Look draws named
 * renderers onto an 18 by 10 grid around the chosen camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the part of Unity's scene files and build settings: builds scene 0 (menu) and scene 1 (game)
/// with their prefabs and fields, and carries out the typed commands.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer numbers; the masks handed to scripts are built as 1 &lt;&lt; layer, so ground is 256
    /// and enemies 512.
    /// </summary>
    const int GroundLayer = 8, EnemyLayer = 9;
    /// <summary>
    /// World positions in units; the cutscene camera and the exit sign are placed relative to the
    /// chest and the exit.
    /// </summary>
    static readonly Vector3 PlayerStart = new(-7.5f, -3.5f, 0), ChestPosition = new(7.5f, -43.5f, 0), ExitPosition = new(7.5f, 3.5f, 0);

    /// <summary>
    /// One mixer for the whole run, handed to the AudioManager of every scene, so it outlives scene
    /// loads.
    /// </summary>
    static readonly AudioMixer mixer = new() { name = "Mixer" };
    /// <summary>
    /// Button name to its shown test and its click; Buttons clears and refills it on each scene
    /// build, so only the current scene's buttons can be clicked.
    /// </summary>
    static readonly Dictionary<string, (Func<bool> shown, Action click)> buttons = new();
    static InputField inputField;
    static Slider slider;

    /// <summary>Level palette: pixel colour (0 to 255 a channel) to prefab name.</summary>
    public static readonly (int r, int g, int b, string prefab)[] Palette =
    {
        (0, 0, 0, "Ground"), (128, 64, 0, "Ladder"), (128, 128, 128, "Spikes"), (255, 0, 0, "Lava"),
        (255, 255, 0, "Coin"), (0, 0, 255, "EnemyBlocker"), (0, 255, 0, "Walker"), (128, 0, 128, "Bat"),
        (0, 128, 0, "Thrower"), (255, 128, 0, "ArrowDispenserRight"), (255, 0, 255, "ArrowDispenserLeft"),
        (128, 0, 0, "Flamethrower"), (64, 64, 64, "SpikeTrap"), (0, 255, 255, "Sign"),
    };

    /// <summary>What look draws for an object, by name; later characters are drawn over earlier ones.</summary>
    const string Drawn = "i#H~^_o?!<>-%*FWBTCXE~P";
    /// <summary>
    /// Index i here pairs with character i of Drawn; both hold 23 entries, so Ground at index 1 is
    /// '#' and Player, last, is 'P'.
    /// </summary>
    static readonly string[] DrawnNames =
    {
        "Torch", "Ground", "Ladder", "Lava", "Spikes", "SpikeTrap", "Coin", "Sign", "SignImage", "ArrowDispenserLeft",
        "ArrowDispenserRight", "Arrow", "ToiletPaper", "Fire", "Flamethrower", "Walker", "Bat", "Thrower",
        "TreasureChest", "ExitSign", "Exit", "RisingLava", "Player",
    };

    /// <summary>Registers the scenes by build index and loads scene 0, as the build settings do.</summary>
    public static void Start()
    {
        // Cleared first so a second Start does not register the scenes twice; the order of adding
        // gives the build indices.
        SceneManager.scenes.Clear();
        SceneManager.scenes.Add(Menu);
        SceneManager.scenes.Add(Game);
        // Only marks scene 0 as pending; it is built at the end of the first frame, and its
        // behaviours get Start at the beginning of the second, hence two frames.
        SceneManager.LoadScene(0);
        Frames(2);
    }

    /// <summary>
    /// Defaults give an untagged object on layer 0 with no parent.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// fill runs right after the component is added, inside the scene build, so its fields are set
    /// before any frame calls the component's Start.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> fill = null) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        fill?.Invoke(component);
        return component;
    }

    /// <summary>
    /// Width and height are in units, one tile by default.
    /// </summary>
    static BoxCollider2D Box(GameObject go, bool trigger, float width = 1, float height = 1) =>
        Add<BoxCollider2D>(go, c => { c.isTrigger = trigger; c.size = new Vector2(width, height); });

    /// <summary>A [SerializeField] private field, filled as the scene file would.</summary>
    static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// A UI child of the canvas at the origin; Look lists it only while it is active.
    /// </summary>
    static GameObject Panel(string name, Transform canvas, bool active = true)
    {
        GameObject panel = Make(name, default, canvas);
        panel.SetActive(active);
        return panel;
    }

    /// <summary>The camera with the shared sound source and the AudioManager, one clip a field.</summary>
    static GameObject MainCamera()
    {
        // Tagged MainCamera, which Look tries first through Camera.main; z of -10 keeps it in
        // front of the level.
        GameObject camera = Make("Main Camera", new Vector3(0, 0, -10), null, "MainCamera");
        Add<Camera>(camera);
        AudioManager audio = Add<AudioManager>(camera, a => { a.audioSource = Add<AudioSource>(camera); a.mixer = mixer; });
        // Every public AudioClip field gets its own clip, named after the field.
        foreach (FieldInfo field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(audio, new AudioClip { name = field.Name });
        }
        return camera;
    }

    /// <summary>The scene's buttons: each plays the click sound, then does its part; a button shows
    /// while its menu is there, unless it says otherwise.</summary>
    static MainMenu Buttons(params (string name, Func<bool> shown, Action<MainMenu> click)[] clicks)
    {
        // One MainMenu per scene, on a new Menu object; every button's click goes through it.
        MainMenu menu = Add<MainMenu>(Make("Menu", default));
        buttons.Clear();
        foreach (var (name, shown, click) in clicks)
        {
            // With no test given, a button shows while this scene's menu object tests true. The
            // click sound plays before the action, so it plays even if the action throws.
            buttons[name] = (shown ?? (() => menu), () => { menu.PlaySoundOnClick(); click(menu); });
        }
        return menu;
    }

    static void Menu()
    {
        GameObject camera = MainCamera();
        Transform canvas = Make("Canvas", default).transform;
        // Only Main starts active; Success and NoSuccess are hidden until MainMenu shows them.
        GameObject main = Panel("Main", canvas), success = Panel("Success", canvas, false), nosuccess = Panel("NoSuccess", canvas, false);
        RawImage toggle = Add<RawImage>(Panel("Fullscreen", canvas));
        // Kept in the static field for the volume command and also handed to the AudioManager.
        slider = Add<Slider>(Panel("Volume", canvas));
        camera.GetComponent<AudioManager>().slider = slider;
        MainMenu menu = Buttons(("Play", null, m => m.LoadSceneByIndex(1)), ("Fullscreen", null, m => m.ToggleFullscreen()), ("Exit", null, m => m.Exit()));
        (menu.main, menu.success, menu.nosuccess, menu.fullscreenToggle) = (main, success, nosuccess, toggle);
        (menu.on, menu.off) = (new Texture2D(1, 1, TextureFormat.RGB24, false) { name = "on" }, new Texture2D(1, 1, TextureFormat.RGB24, false) { name = "off" });
    }

    /// <summary>An enemy body: hurts through its Spikes tag until it dies; its Die clip calls DestroyObject.</summary>
    static GameObject Enemy(string name, float speed, int hp, bool bat, bool attakAnimation)
    {
        // On the enemy layer, so PlayerMovement's enemiesMask of 512 finds it.
        GameObject enemy = Make(name, default, null, "Spikes", EnemyLayer);
        // A bat is kinematic.
        Add<Rigidbody2D>(enemy, r => { r.freezeRotation = true; r.isKinematic = bat; });
        Box(enemy, false, 0.8f, 0.8f);
        Add<Renderer>(enemy);
        Add<Animator>(enemy).events["Die"] = ("DestroyObject", 1f);
        Add<Enemy>(enemy, e => { e.speed = speed; e.hp = hp; e.batMovement = bat; e.attakAnimation = attakAnimation; e.right = true; });
        return enemy;
    }

    /// <summary>A trigger in front of a walking enemy; it moves to the other side when the enemy turns.</summary>
    static GameObject FrontDetector(GameObject enemy, string name)
    {
        // The enemy is still at the origin and starts facing right, so the detector sits half a
        // unit ahead of its centre on the right.
        GameObject detector = Make(name, new Vector3(0.5f, 0.1f, 0), enemy.transform);
        Box(detector, true, 0.2f, 0.5f);
        return detector;
    }

    /// <summary>
    /// Builds each piece once as a normal scene object, then takes all of them out of the scene at
    /// the end. Removed objects and their children get no frames and are not drawn; they serve only
    /// as originals to copy.
    /// </summary>
    static Dictionary<string, GameObject> Prefabs()
    {
        var prefabs = new Dictionary<string, GameObject>();
        // Registers the tile under its name and returns it; drawn false leaves out the Renderer,
        // so Look shows nothing for it.
        GameObject Tile(string name, string tag, bool trigger, int layer = 0, float size = 1, bool drawn = true)
        {
            GameObject tile = Make(name, default, null, tag, layer);
            Box(tile, trigger, size, size);
            if (drawn) Add<Renderer>(tile);
            return prefabs[name] = tile;
        }
        // On the ground layer, so the bat detector's mask of 256 finds it.
        Tile("Ground", "Ground", false, GroundLayer);
        // A thin rung at the tile's centre: the player, shorter than the gap between rungs, leaves one
        // before it meets the next, so Ladder's exit does not follow the next rung's entry.
        Tile("Ladder", "Ladder", true).GetComponent<BoxCollider2D>().size = new Vector2(1, 0.15f);
        Tile("Spikes", "Spikes", false);
        Tile("Lava", "Lava", false);
        // Half a tile square.
        Tile("Coin", "Coin", true, 0, 0.5f);
        Tile("EnemyBlocker", "EnemyBlocker", true, drawn: false);

        // Walker: speed 2, 2 hit points, plays its attack animation.
        GameObject walker = prefabs["Walker"] = Enemy("Walker", 2, 2, false, true);
        Add<EnemyWallDetector>(FrontDetector(walker, "WallDetector"));

        // Bat: speed 1 hit point, kinematic, moved by ConstantMove, with a one-tile ground
        // detector starting with no directions.
        GameObject bat = prefabs["Bat"] = Enemy("Bat", 2, 1, true, false);
        Add<ConstantMove>(bat);
        GameObject batDetector = Make("BatWallDetector", default, bat.transform);
        Box(batDetector, true);
        Add<BatWallDetector>(batDetector, d => { d.groundMask = 1 << GroundLayer; d.directions = new List<Vector2>(); });

        // The thrower's projectile only: it is in neither the prefab table nor the palette, and
        // Engine.Prefab takes it out of the scene where it is handed over.
        GameObject paper = Make("ToiletPaper", default, null, "Arrow", EnemyLayer);
        Add<Rigidbody2D>(paper, r => r.freezeRotation = true);
        Box(paper, false, 0.4f, 0.4f);
        Add<Renderer>(paper);
        Add<ToiletPaperMovement>(paper, t => t.force = 250);
        GameObject thrower = prefabs["Thrower"] = Enemy("Thrower", 1, 2, false, false);
        GameObject throwerDetector = FrontDetector(thrower, "ThrowerWallDetector");
        // Overrides FrontDetector's offset, putting this detector 0.7 ahead instead of 0.5.
        throwerDetector.transform.position = new Vector3(0.7f, 0.1f, 0);
        Add<EnemyThorwerWallDetector>(throwerDetector, d => d.toiletPaper = Engine.Prefab(paper));

        GameObject arrow = Make("Arrow", default, null, "Arrow", EnemyLayer);
        Add<Rigidbody2D>(arrow, r => { r.gravityScale = 0; r.freezeRotation = true; });
        Box(arrow, false, 0.8f, 0.2f);
        Add<Renderer>(arrow);
        Add<ArrowMovement>(arrow);
        // The two dispensers differ only in name and the right flag and share one arrow original;
        // the second Engine.Prefab(arrow) finds it already out of the scene, and List.Remove then
        // just returns false.
        foreach (bool right in new[] { true, false })
        {
            GameObject dispenser = prefabs[right ? "ArrowDispenserRight" : "ArrowDispenserLeft"] = Make(right ? "ArrowDispenserRight" : "ArrowDispenserLeft", default);
            Add<Renderer>(dispenser);
            Add<ArrowDispenser>(dispenser, d => { d.delay = 2; d.speed = 5; d.arrow = Engine.Prefab(arrow); d.right = right; });
        }

        GameObject flamethrower = prefabs["Flamethrower"] = Make("Flamethrower", default);
        Add<Renderer>(flamethrower);
        Add<Flamethrower>(flamethrower, f => f.speed = 2);
        Add<ParticleSystem>(Make("Particles", default, flamethrower.transform));
        // The flame is a child one unit up, tagged Lava, and 1 by 2 units.
        GameObject fire = Make("Fire", new Vector3(0, 1, 0), flamethrower.transform, "Lava");
        Box(fire, true, 1, 2);
        Add<Renderer>(fire);

        // The trap tile itself is untagged; the hurting part is the Spikes-tagged child half a
        // unit down.
        GameObject trap = prefabs["SpikeTrap"] = Tile("SpikeTrap", "Untagged", true);
        GameObject rising = Make("RisingSpikes", new Vector3(0, -0.5f, 0), trap.transform, "Spikes");
        Box(rising, true);
        Add<Renderer>(rising);
        Add<SpikeTrap>(trap, s => { s.animator = Add<Animator>(trap); s.spikes = rising; });

        GameObject sign = Tile("Sign", "Sign", true);
        // The sign's picture sits two units above and starts hidden; Serialize puts it into Sign's
        // private image field.
        GameObject image = Make("SignImage", new Vector3(0, 2, 0), sign.transform);
        Add<Renderer>(image);
        image.SetActive(false);
        Serialize(Add<Sign>(sign), "image", image);

        // Takes every registered piece out of the scene; the table is still returned so Game can
        // look pieces up by palette name.
        foreach (GameObject prefab in prefabs.Values)
        {
            Engine.Prefab(prefab);
        }
        return prefabs;
    }

    static void Game()
    {
        GameObject camera = MainCamera();
        Transform canvas = Make("Canvas", default).transform;
        // Three panels a kind, named like Heart1 to Heart3; only the full hearts start active.
        GameObject[] Hearts(string name, bool active) => Enumerable.Range(1, 3).Select(i => Panel(name + i, canvas, active)).ToArray();
        GameObject[] hearts = Hearts("Heart", true), halfHearts = Hearts("HalfHeart", false), emptyHearts = Hearts("EmptyHeart", false);
        // These panels are active from the start, but Look lists them only when their Animator's
        // last trigger is Show.
        Animator deathScreen = Add<Animator>(Panel("DeathScreen", canvas)), chestPanel = Add<Animator>(Panel("ChestPanel", canvas));
        Add<MoveToPlayer>(Make("PlayerLight", PlayerStart));

        // Look draws it as an 18 by 10 block, the size of the whole grid. It starts inactive and,
        // while active, ConstantMove moves it up at 0.5.
        GameObject risingLava = Make("RisingLava", new Vector3(0, -60, 0), null, "Lava");
        risingLava.transform.localScale = new Vector3(18, 10, 1);
        Box(risingLava, true);
        Add<Renderer>(risingLava);
        Add<ConstantMove>(risingLava, m => { m.direction = new Vector2(0, 1); m.speed = 0.5f; });
        risingLava.SetActive(false);

        GameObject player = Make("Player", PlayerStart, null, "Player");
        Add<Rigidbody2D>(player, r => r.freezeRotation = true);
        Box(player, false, 0.8f, 0.8f);
        Add<Renderer>(player);
        Animator animator = Add<Animator>(player);
        // enemiesMask is 1 << 9, that is 512.
        Add<PlayerMovement>(player, m => { m.speed = 0.08f; m.jumpStrenght = 6; m.attakCooldown = 0.5f; m.enemiesMask = 1 << EnemyLayer; });
        Add<PlayerHP>(player, h => { h.hearts = hearts; h.halfHearts = halfHearts; h.emptyHearts = emptyHearts; h.deathScreenAnimator = deathScreen; h.risingLava = risingLava; });
        Add<Ladder>(player, l => l.risingLava = risingLava);

        // A separate root object that MoveToObject keeps with the player. Its 0.7 by 0.1 trigger
        // is offset 0.4 down, the bottom edge of the player's 0.8-high box.
        GameObject foot = Make("Foot", PlayerStart);
        Add<Rigidbody2D>(foot, r => r.isKinematic = true);
        Add<BoxCollider2D>(foot, c => { c.isTrigger = true; c.size = new Vector2(0.7f, 0.1f); c.offset = new Vector2(0, -0.4f); });
        Add<Foot>(foot, f => { f.player = player; f.animator = animator; });
        Add<MoveToObject>(foot, m => m.obj = player.transform);

        GameObject chest = Make("TreasureChest", ChestPosition, null, "TreasureChest");
        Box(chest, true);
        Add<Renderer>(chest);
        // Sits 3.5 above the chest, at y -40. It is not tagged MainCamera, so Look uses it only
        // when Camera.main finds none.
        GameObject cutsceneCamera = Make("CutsceneCamera", new Vector3(0, ChestPosition.y + 3.5f, -10));
        Add<Camera>(cutsceneCamera);
        // One unit left of the exit, at (6.5, 3.5).
        GameObject exitSign = Make("ExitSign", ExitPosition - new Vector3(1, 0, 0));
        Add<Renderer>(exitSign);
        TreasureChest treasureChest = Add<TreasureChest>(chest, t =>
        {
            (t.panelAnimator, t.chestAnimator, t.player, t.risingLava) = (chestPanel, Add<Animator>(chest), player, risingLava);
            (t.cutsceneCamera, t.exitSign) = (cutsceneCamera, exitSign);
        });

        GameObject exit = Make("Exit", ExitPosition);
        Box(exit, true);
        Add<Renderer>(exit);
        // Touching it as the Player loads scene 0, the menu.
        Add<SceneOnCollision>(exit, s => { s.collisionTag = "Player"; s.sceneIndex = 0; });

        GameObject torch = Make("Torch", default, null, "Torch");
        Add<Rigidbody2D>(torch, r => r.isKinematic = true);
        Box(torch, true, 0.9f, 0.9f);
        Add<Renderer>(torch);
        Add<MoveTorches>(torch);
        Transform torches = Make("Torches", default).transform;
        // Setup gets the torch original, already out of the scene, and the parent for its copies.
        Add<Setup>(Make("Setup", default), s => { s.torchPrefab = Engine.Prefab(torch); s.torchTransform = torches; });

        Transform tiles = Make("Tiles", default).transform;
        GameObject level = Make("Level", default);
        // Kept in the static field for the type command.
        inputField = Add<InputField>(level);
        LoadImage loadImage = Add<LoadImage>(level, l => { l.inputField = inputField; l.player = player; });
        Dictionary<string, GameObject> prefabs = Prefabs();
        Add<LevelGenerator>(level, g =>
        {
            (g.loadImage, g.parent) = (loadImage, tiles);
            // Each channel becomes a fraction of 255, so (128, 64, 0) gives about (0.502, 0.251,
            // 0) with alpha 1. Every palette name is one Prefabs registers.
            g.colorMappings = Palette.Select(p => new ColorToPrefab { color = new Color(p.r / 255f, p.g / 255f, p.b / 255f), prefab = prefabs[p.prefab] }).ToArray();
        });

        // Load sits with the level object, which removes itself; Puzzle sits on the chest's panel.
        Buttons(("Load", () => loadImage, m => loadImage.OpenFileExplorer()), ("Puzzle", () => chestPanel.triggers.LastOrDefault() == "Show", m => treasureChest.Puzzle()),
            ("Menu", null, m => m.LoadSceneByIndex(0)), ("Exit", null, m => m.Exit()));
    }

    /// <summary>
    /// The key names that hold accepts; the lookup is exact, so "w" is not found.
    /// </summary>
    static readonly Dictionary<string, KeyCode> keys = new()
    {
        ["W"] = KeyCode.W, ["A"] = KeyCode.A, ["S"] = KeyCode.S, ["D"] = KeyCode.D, ["Space"] = KeyCode.Space,
        ["Up"] = KeyCode.UpArrow, ["Down"] = KeyCode.DownArrow, ["Left"] = KeyCode.LeftArrow, ["Right"] = KeyCode.RightArrow,
    };

    /// <summary>One typed command: hold KEYS N, wait N, click BUTTON, type TEXT, volume VALUE, look.</summary>
    public static void Command(string line)
    {
        // Splits only at the first space: "hold W,Space 30" gives "hold" and "W,Space 30".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "hold":
                // For that example, W and Space are pressed, 30 frames run, and both are released.
                // Press marks a key as down only when it was not already held, and the engine
                // clears that set at each frame's end, so GetKeyDown holds on the first frame
                // only.
                string[] held = rest.Split(' ');
                KeyCode[] pressed = held[0].Split(',').Select(k => keys[k]).ToArray();
                Array.ForEach(pressed, Input.Press);
                Frames(int.Parse(held[1]));
                Array.ForEach(pressed, Input.Release);
                break;
            case "wait":
                Frames(int.Parse(rest));
                break;
            // An unknown button, or one whose shown test fails, falls through to the default
            // message.
            case "click" when buttons.TryGetValue(rest, out var button) && button.shown():
                try
                {
                    button.click();
                }
                catch (Exception e)
                {
                    // A throwing click is printed, and the frames below still run.
                    Engine.Log(e);
                }
                // The frame of the click, and one more, so that a scene it loads has started.
                Frames(2);
                break;
            // Sets the text without running a frame. Menu never sets inputField, so after a return
            // to the menu it still holds the game scene's field.
            case "type" when inputField:
                inputField.text = rest;
                break;
            case "volume" when slider:
                slider.value = float.Parse(rest);
                // One frame runs after the change.
                Engine.Frame();
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine($"can't do '{line}' here; commands: hold KEYS N, wait N, click BUTTON, type TEXT, volume VALUE, look");
                break;
        }
    }

    static void Frames(int count)
    {
        // Stops early once the game quits, for example after Exit.
        for (int i = 0; i < count && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>Prints the view of the camera that shows, one character a unit, then the UI that shows.</summary>
    static void Look()
    {
        // Falls back to the first enabled camera among active objects.
        Camera camera = Camera.main ?? Engine.Components<Camera>().FirstOrDefault(c => c.enabled);
        // 10 rows of 18 columns, all '.' to start.
        char[][] grid = Enumerable.Range(0, 10).Select(row => new string('.', 18).ToCharArray()).ToArray();
        Vector3 view = camera.transform.position;
        // "(Clone)" is stripped so copies match their original's name; renderers whose name is not
        // in DrawnNames are skipped.
        var drawn = Engine.Components<Renderer>().Select(r => (r, kind: Array.IndexOf(DrawnNames, r.name.Replace("(Clone)", "")))).Where(d => d.kind >= 0);
        foreach (var (renderer, kind) in drawn.OrderBy(d => d.kind))
        {
            Vector3 p = renderer.transform.position, s = renderer.transform.localScale;
            for (int row = 0; row < 10; row++)
            {
                for (int column = 0; column < 18; column++)
                {
                    // Cell centres around the rounded camera position. With the camera at (0, 0),
                    // columns run from x -8.5 to 8.5 and rows from y 4.5 down to -4.5, so the
                    // player start (-7.5, -3.5) lands in column 1, row 8.
                    float x = MathF.Round(view.x) - 8.5f + column, y = MathF.Round(view.y) + 4.5f - row;
                    // A cell is covered when its centre lies strictly within half the object's
                    // scale on both axes. A one-unit object centred on a cell covers just that
                    // cell; one centred on a cell edge covers none.
                    if (Math.Abs(x - p.x) < Math.Abs(s.x) / 2 && Math.Abs(y - p.y) < Math.Abs(s.y) / 2) grid[row][column] = Drawn[kind];
                }
            }
        }
        Array.ForEach(grid, row => Console.WriteLine(new string(row)));
        // Lists each active child of an active canvas, skipping those whose Animator's last
        // trigger is not Show. A child with a RawImage shows as name(texture name), one with a
        // Slider as name(value), any other as its bare name.
        IEnumerable<string> ui = Engine.Objects().Where(g => g.name == "Canvas" && g.activeInHierarchy).SelectMany(c => Enumerable.Range(0, c.transform.childCount).Select(c.transform.GetChild))
                .Where(t => t.gameObject.activeInHierarchy && (t.GetComponent<Animator>() == null || t.GetComponent<Animator>().triggers.LastOrDefault() == "Show"))
                .Select(t => t.GetComponent<RawImage>() is RawImage image ? $"{t.name}({image.texture?.name})" : t.GetComponent<Slider>() is Slider s ? $"{t.name}({s.value})" : t.name);
        Console.WriteLine("ui: " + string.Join(" ", ui));
    }
}
