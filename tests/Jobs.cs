/*
 * Drives the game end to end under xUnit: each test starts the scenes, feeds text commands through
 * a redirected standard input and checks what gets printed and the objects left in the engine. Run
 * clears Engine.quit, silences the start and passes the commands to Do, which sends them line by
 * line to Scenes.Command until input ends or the engine quits. Play prepends the menu steps and
 * the path of a PNG that Png draws from character rows, so the line after click Load is what the
 * stub file dialog reads. Tests share static state (Console, PlayerPrefs, the engine's object
 * lists), so the assembly attribute keeps them from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, through the scenes of example/, driven by typed commands and a level PNG
/// the test draws; then the rules the jobs rest on.</summary>
public class Jobs
{
    /// <summary>Level characters, in the order of Scenes.Palette; x is a colour one step off red.</summary>
    const string Symbols = "#H^~o|WBT><F_?";

    /// <summary>
    /// Installs a fresh writer and reader for each batch, so the returned text holds only this
    /// batch's output, and a ReadLine inside a command, such as the file dialog's, takes the next
    /// queued line as its answer.
    /// </summary>
    static string Do(params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader(string.Join("\n", commands)));
        string line;
        // The quit check comes first, so once a command such as click Exit sets it, no further
        // line is read or run.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Scenes.Command(line);
        }
        return output.ToString();
    }

    /// <summary>Starts the program as example/Program.cs does and runs the commands.</summary>
    static string Run(params string[] commands)
    {
        // An earlier test may have clicked Exit and left quit set; without this reset Do would run
        // nothing.
        Engine.quit = false;
        // What Start prints is thrown away; only Do's writer is returned.
        Console.SetOut(TextWriter.Null);
        Scenes.Start();
        // Lets the smoothed axis of an earlier test come back to rest, as a player's hands would.
        return Do(["wait 20", .. commands]);
    }

    /// <summary>Clicks Play, types the screen, loads the level drawn in rows (top row first), then runs the commands.</summary>
    static string Play(string screen, string[] rows, params string[] commands) =>
        Run(["click Play", "type " + screen, "click Load", Png(rows), "wait 2", .. commands]);

    /// <summary>
    /// One pixel per character, top row first, in RGBA. Short rows are padded with '.', and a
    /// character not found in Symbols, other than x, leaves its pixel as all-zero bytes. For
    /// example, rows ["#x"] give a 2×1 image: the palette colour of '#', then opaque (254, 0, 0).
    /// </summary>
    static string Png(string[] rows)
    {
        int width = rows.Max(r => r.Length), height = rows.Length;
        var data = new byte[width * height * 4];
        for (int i = 0; i < width * height; i++)
        {
            // i / width is the row and i % width the column; with width 18, i = 20 is row 1,
            // column 2.
            char c = i % width < rows[i / width].Length ? rows[i / width][i % width] : '.';
            int k = Symbols.IndexOf(c);
            if (k < 0 && c != 'x') continue;
            // Palette entries have four parts, and the fourth is dropped; x gets red 254 rather
            // than any palette entry.
            var (r, g, b, _) = k < 0 ? (254, 0, 0, "") : Scenes.Palette[k];
            (data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]) = ((byte)r, (byte)g, (byte)b, 255);
        }
        // A fresh name each call, so levels drawn in the same run never overwrite each other's
        // file.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        using FileStream file = File.Create(path);
        // The using declaration closes the file when Png returns, so the image is complete before
        // the game opens the path.
        new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, file);
        return path;
    }

    /// <summary>One screen with walls round it; the lines given end on the player's row, above the floor.</summary>
    static string[] Room(params string[] lines) =>
        ["##################", .. Enumerable.Repeat("#................#", 8 - lines.Length), .. lines, "##################"];

    [Fact]
    public void MenuShowsTheResultAndItsButtonsWork()
    {
        // isSuccess 2 makes the first start show the Success panel, and that start resets it to 0,
        // so the next start shows Main.
        PlayerPrefs.SetInt("isSuccess", 2);
        Assert.Equal("ui: Success Fullscreen(off) Volume(0)", Ui(Run("look")));
        Assert.Equal(0, PlayerPrefs.GetInt("isSuccess"));
        Assert.StartsWith("ui: Main ", Ui(Run("look")));
        PlayerPrefs.SetInt("isSuccess", 1);
        string output = Run("look", "click Fullscreen", "volume -20", "look", "click Play");
        // The first ui line was printed before Fullscreen was clicked, so it still reads off.
        Assert.StartsWith("ui: NoSuccess Fullscreen(off)", output.Split('\n').First(l => l.StartsWith("ui:")));
        Assert.Contains("ui: NoSuccess Fullscreen(on) Volume(-20)", output);
        Assert.True(Screen.fullScreen);
        Assert.Equal(2, Count(output, "sound button"));
        Assert.Contains("scene 1", output);
        Assert.True(Object.FindObjectsOfType<AudioManager>()[0].mixer.GetFloat("volume", out float volume) && volume == -20);

        // Exit sets quit, so Do stops before click Play and scene 1 never loads.
        output = Run("click Exit", "click Play");
        Assert.True(Engine.quit);
        Assert.DoesNotContain("scene 1", output);
    }

    [Fact]
    public void SoundsPlayByTheirExactNameAndQuitResetsIsSuccess()
    {
        // With no commands this only starts the menu, which gives the main camera its
        // AudioManager.
        Run();
        string[] names = "arrow_shot attak button coin enemy_kill explosion fire hurt jump smb3_final_boss toiletpaper_throw treasurechest_open you_died".Split(' ');
        var output = new StringWriter();
        Console.SetOut(output);
        // Jump (wrong case) and unknown must print nothing, since the expected list holds only the
        // exact names.
        foreach (string name in names.Append("Jump").Append("unknown"))
        {
            Camera.main.GetComponent<AudioManager>().PlaySound(name);
        }
        Assert.Equal(names.Select(n => "sound " + n), output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));

        // Loading a level sets isSuccess to 1; Exit must clear it to 0.
        Play("1", Room());
        Assert.Equal(1, PlayerPrefs.GetInt("isSuccess"));
        Do("click Exit");
        Assert.True(Engine.quit);
        Assert.Equal(0, PlayerPrefs.GetInt("isSuccess"));
    }

    [Fact]
    public void LevelLoadsByExactColourToTheTypedScreen()
    {
        // An 18×20 image: a coin at column 17 of row 0, and in row 19 a wall and an x pixel. The
        // first colour mapping is added a second time, so the wall yields two identical Ground
        // tiles and x yields none.
        string[] rows = [".................o", .. Enumerable.Repeat("", 18), "#x"];
        Run("click Play");
        LevelGenerator generator = Object.FindObjectsOfType<LevelGenerator>()[0];
        generator.colorMappings = [.. generator.colorMappings, generator.colorMappings[0]];
        string output = Do("type 2", "click Load", Png(rows), "wait 2");
        Assert.Contains("Open a png File [png files (*.png) | *.png]", output);
        var tiles = Engine.Objects().Where(g => g.transform.parent?.name == "Tiles").Select(g => (g.name, g.transform.position)).ToList();
        // One unit per pixel: column 17 lands at x 8.5 and column 0 at -8.5, row 0 at y 4.5 and
        // row 19 at -14.5.
        Assert.Equal([("Coin(Clone)", new Vector3(8.5f, 4.5f, 0)), ("Ground(Clone)", new Vector3(-8.5f, -14.5f, 0)), ("Ground(Clone)", new Vector3(-8.5f, -14.5f, 0))], tiles.OrderBy(t => t.name));
        Assert.True(Player.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<LevelGenerator>());

        // A screen typed as x is not a number, so the load prints a FormatException and leaves no
        // player and no tiles.
        output = Play("x", Room());
        Assert.Contains("error: FormatException", output);
        Assert.Null(Player);
        Assert.DoesNotContain(Engine.Objects(), g => g.transform.parent?.name == "Tiles");
        // A retry with a valid screen in the same scene still loads.
        Do("type 1", "click Load", Png(Room()), "wait 2");
        Assert.True(Player.activeSelf);
    }

    [Fact]
    public void SetupPlacesFifteenTorchesOnFreeTileCentresApart()
    {
        Play("5", [.. Enumerable.Repeat("", 25), .. Enumerable.Repeat("##################", 25)], "wait 300");
        Assert.Equal(1, PlayerPrefs.GetInt("isSuccess"));
        Vector2[] torches = GameObject.FindGameObjectsWithTag("Torch").Select(t => (Vector2)t.transform.position).ToArray();
        Assert.Equal(15, torches.Length);
        // C# % keeps the sign of the left operand, so a tile centre at -3.5 gives -0.5, not 0.5.
        Assert.All(torches, t => Assert.True(t.x % 1 is 0.5f or -0.5f && t.y % 1 is 0.5f or -0.5f && t.y > -20, $"{t}"));
        // Count includes the torch itself, so 1 means that no other torch is within 2 units.
        Assert.All(torches, t => Assert.Equal(1, torches.Count(o => Vector2.Distance(o, t) <= 2)));
    }

    [Fact]
    public void PlayerLandsWalksFacesJumpsAndDoubleJumpsOnce()
    {
        Play("1", Room(), "wait 30");
        PlayerMovement movement = Player.GetComponent<PlayerMovement>();
        Assert.True(movement.isOnGround);
        // Resting on the floor of a Room, the player stands at y -3.6.
        Assert.Equal(-3.6f, Player.transform.position.y, 3);
        Do("hold D 30");
        // The sign of localScale.x gives the facing: positive after D, negative after A.
        Assert.True(Player.transform.position.x > -6.5f && Player.transform.localScale.x > 0);
        Do("hold A 5");
        Assert.True(Player.transform.localScale.x < 0);
        string output = Do("hold W 3", "wait 10");
        Assert.False(movement.isOnGround);
        Assert.True(Player.transform.position.y > -3);
        // Three presses give only two jump sounds: per the test's name, a jump and a single double
        // jump.
        output += Do("wait 25", "hold W 3", "wait 35", "hold W 3");
        Assert.Equal(2, Count(output, "sound jump"));
        Assert.True(Player.transform.position.y > -1);
    }

    [Fact]
    public void AttackHitsTheWalkerInFrontThatStoppedToFaceThePlayerUntilItDiesAndVanishes()
    {
        // The walker in column 2 has a blocker on its right; after 60 frames it has stopped (speed
        // 0) and faces left.
        Play("1", Room("#.W|.............#"), "wait 60");
        Enemy walker = Enemies.Single();
        Assert.True(walker.speed == 0 && !walker.right);
        // Three attacks: hp goes to 2, then 1, then the walker dies, with one attack sound each
        // and a single kill sound.
        string output = Do("hold A 2", "hold Space 1", "wait 30");
        Assert.Equal(2, walker.hp);
        output += Do("hold D 2", "wait 30", "hold Space 1", "wait 30");
        Assert.Equal(1, walker.hp);
        output += Do("hold Space 1", "wait 30");
        // A dead walker is untagged at once but stays until the 60 frames below have passed.
        Assert.True(walker.dead && walker.CompareTag("Untagged"));
        Assert.Equal(3, Count(output, "sound attak"));
        Assert.Equal(1, Count(output, "sound enemy_kill"));
        Do("wait 60");
        Assert.True(walker == null);
    }

    [Fact]
    public void LadderClimbsScrollsTheCameraAScreenUpAndWakesOnlyVisibleEnemies()
    {
        // Two ten-row screens joined by a ladder in column 1 that runs through the floor between
        // them; each screen holds one walker.
        string[] rows = ["##################", .. Enumerable.Repeat("#H...............#", 7), "#H.......W.......#", "#H################",
            .. Enumerable.Repeat("#H...............#", 8), "#H........W......#", "##################"];
        Play("1", rows, "wait 10");
        Enemy below = Enemies.Single(e => e.transform.position.y < 0), above = Enemies.Single(e => e != below);
        // At first only the enemy on the lower screen, where the player starts, can move.
        Assert.True(below.canMove && !above.canMove);
        Do("hold W 150");
        Ladder ladder = Player.GetComponent<Ladder>();
        // Mid-scroll the camera sits between the screens and neither enemy may move.
        Assert.Equal((true, false, false), (ladder.cameraMoving, below.canMove, above.canMove));
        Assert.InRange(Camera.main.transform.position.y, 0.1f, 9.9f);
        Do("wait 150");
        Assert.False(ladder.cameraMoving);
        // The scroll ends exactly one screen, 10 units, up.
        Assert.Equal(10, Camera.main.transform.position.y);
        Assert.True(above.canMove && !below.canMove);
        Assert.InRange(Player.transform.position.y, 5, 15);
    }

    [Fact]
    public void SpikesDrainHealthUntilLeftAndCoinsHealUpToSix()
    {
        // Row 9 is the room's floor; replacing it puts spikes under columns 1 and 2, where the
        // player lands. At hp 4 the third heart shows empty, so each heart stands for 2 hp.
        string output = Play("1", Room("#.....oo.........#").Select((r, i) => i == 9 ? "#^^###############" : r).ToArray(), "wait 50", "look");
        Assert.Equal(4, Hp);
        Assert.Equal("ui: Heart1 Heart2 EmptyHeart3", Ui(output));
        Do("hold D 45");
        int left = Hp;
        Assert.InRange(left, 2, 4);
        Do("wait 60");
        Assert.Equal(left, Hp);
        output = Do("hold D 80", "look");
        Assert.Equal(2, Count(output, "sound coin"));
        Assert.Equal(6, Hp);
        Assert.Equal("ui: Heart1 Heart2 Heart3", Ui(output));

        // Hops under a low ceiling land back on the spikes within a tick; standing still after them costs at most 2 a second.
        Play("1", ["##################", .. Enumerable.Repeat("#................#", 6), "##...............#", "#................#", "#^################"], "hold W 150");
        // The hops' damage is read here; the 60 frames after it must cost 1 or 2 more.
        int hopped = Hp;
        Do("wait 60");
        Assert.InRange(hopped - Hp, 1, 2);
    }

    [Fact]
    public void LavaBouncesThePlayerAndDrainsItToTheDeathScreen()
    {
        string output = Play("1", Room().Select((r, i) => i == 9 ? "#~~###############" : r).ToArray(), "wait 20");
        // After 20 frames the player has been thrown above -3.2, higher than its -3.6 at rest on a
        // floor.
        Assert.True(Player.transform.position.y > -3.2f);
        output += Do("wait 600", "look");
        Assert.Equal(0, Hp);
        Assert.Equal("ui: EmptyHeart1 EmptyHeart2 EmptyHeart3 DeathScreen", Ui(output));
        Assert.Equal(1, Count(output, "sound you_died"));
        Assert.False(Player.GetComponent<PlayerMovement>().enabled);
    }

    [Fact]
    public void WalkersPatrolBetweenAGroundWallAndABlocker()
    {
        // With x = column - 8.5, the blocker in column 5 sits at -3.5 and the wall in column 13 at
        // 4.5, so the walker's turning points fall just inside them.
        Play("1", Room("#....|....W..#...#"));
        Enemy walker = Enemies.Single();
        var xs = new List<float>();
        for (int i = 0; i < 40; i++)
        {
            Do("wait 15");
            xs.Add(walker.transform.position.x);
        }
        Assert.InRange(xs.Min(), -3, -2);
        Assert.InRange(xs.Max(), 3, 4);
    }

    [Fact]
    public void BatsFlyOnlyInOpenDirectionsAndFallWhenKilled()
    {
        // The first bat has a wall on its left, so it may not head left; the second, in column 10
        // of the second line, is walled in on all four sides, so it gets no direction.
        Play("1", Room("#.#B.....###.....#", "#........#B#.....#", "#........###.....#", "#................#"), "wait 3");
        Enemy open = Enemies.Single(e => e.transform.position.x < 0), walled = Enemies.Single(e => e != open);
        Assert.Equal(new Vector2(0, 0), walled.direction);
        Assert.True(open.direction.x >= 0 && open.direction != new Vector2(0, 0), $"{open.direction}");
        Vector3 start = walled.transform.position;
        Do("wait 30");
        Assert.Equal(start, walled.transform.position);
        // Hp is zeroed directly rather than by attacks; the bat must then fall, no longer
        // kinematic, and be gone within 40 more frames.
        walled.hp = 0;
        Do("wait 30");
        Assert.True(walled.transform.position.y < start.y && !walled.GetComponent<Rigidbody2D>().isKinematic);
        Do("wait 40");
        Assert.True(walled == null);
    }

    [Fact]
    public void ThrowersThrowToiletPaperThatSpinsLandsAndGoes()
    {
        string output = Play("1", Room("#.......T........#"));
        GameObject paper = null;
        // Polls every 10 frames, for at most 400, until the first thrown paper exists.
        for (int i = 0; i < 40 && paper == null; i++)
        {
            output += Do("wait 10");
            paper = Engine.Objects().FirstOrDefault(g => g.name == "ToiletPaper(Clone)");
        }
        Assert.Contains("sound toiletpaper_throw", output);
        float angle = paper.transform.eulerAngles.z;
        Do("wait 3");
        Assert.NotEqual(angle, paper.transform.eulerAngles.z);
        Do("wait 240");
        Assert.True(paper == null);
    }

    [Fact]
    public void ArrowTrapsShootWhileVisibleAndArrowsHitThePlayer()
    {
        // Twenty rows, two screens: one trap in the upper screen, two in the lower one where the
        // player starts. Two arrow sounds mean only the lower, visible traps shot.
        string[] rows = ["##################", "#........>.......#", .. Enumerable.Repeat("#................#", 8), .. Room("#>...............#", "#.........<......#")];
        string output = Play("1", rows, "wait 120");
        Assert.Equal(2, Count(output, "sound arrow_shot"));
        output += Do("wait 100");
        // One arrow hit costs 1 of 6 hp and plays one hurt sound.
        Assert.Equal(5, Hp);
        Assert.Equal(1, Count(output, "sound hurt"));
    }

    [Fact]
    public void FlamethrowersFireInBurstsAimedAtThePlayerWithOneSoundABurst()
    {
        // No fire sound in the first 470 frames; by 530 the fire child, at index 1, is on.
        string output = Play("1", Room("#.......F........#"), "wait 470");
        Assert.DoesNotContain("sound fire", output);
        output += Do("wait 60");
        GameObject fire = Find("Flamethrower(Clone)").transform.GetChild(1).gameObject;
        Assert.True(fire.activeSelf);
        Assert.InRange(Find("Flamethrower(Clone)").transform.eulerAngles.z, 45, 135);
        output += Do("wait 220");
        Assert.True(fire.activeSelf);
        output += Do("wait 60");
        Assert.False(fire.activeSelf);
        output += Do("wait 180");
        // Two bursts over the whole run give exactly two fire sounds, not one per frame of fire.
        Assert.Equal(2, Count(output, "sound fire"));
    }

    [Fact]
    public void SpikeTrapsRiseOnEntryAndSinkAndHideOnExit()
    {
        // Walking over the trap in column 4 raises the spikes above y -4; walking on past it hides
        // them and brings them back to -4.
        Play("1", Room("#..._............#"), "hold D 50");
        GameObject spikes = Find("RisingSpikes");
        Assert.True(spikes.activeSelf);
        Assert.True(spikes.transform.position.y > -4);
        Do("hold D 50", "wait 60");
        Assert.False(spikes.activeSelf);
        Assert.Equal(-4, spikes.transform.position.y, 1);
    }

    [Fact]
    public void SignsShowTheirImageWhileThePlayerIsInside()
    {
        Play("1", Room("#...?............#"), "hold D 50");
        Assert.Contains(Engine.Objects(), g => g.name == "SignImage" && g.activeSelf);
        Do("hold D 50");
        Assert.DoesNotContain(Engine.Objects(), g => g.name == "SignImage" && g.activeSelf);
    }

    [Fact]
    public void ChestOpensThePuzzleRaisesTheLavaAndTheExitLeadsToTheSuccessPanel()
    {
        // Fifty rows, five screens: rows with i % 10 == 9 are floors, each with a gap in column
        // 16, where a ladder runs down the whole height.
        string[] rows = ["##################", .. Enumerable.Range(1, 48).Select(i => i % 10 == 9 ? "################H#" : "#...............H#"), "##################"];
        string output = Play("5", rows, "hold D 300", "hold S 1200", "wait 90");
        Assert.Contains("sound treasurechest_open", output);
        Assert.False(Player.GetComponent<PlayerMovement>().enabled);
        output = Do("look", "click Puzzle", "wait 500");
        Assert.Contains("ChestPanel", Ui(output));
        Assert.Contains("sound explosion", output);
        // After the puzzle, isSuccess is 2, which the menu shows as Success.
        Assert.Equal(2, PlayerPrefs.GetInt("isSuccess"));
        float lava = Position("RisingLava").y;
        Do("hold W 60");
        Assert.True(Position("RisingLava").y > lava);
        output = Do("hold W 1440", "look");
        // Climbing back up for 1440 frames reaches the exit, which loads scene 0 with the Success
        // panel.
        Assert.Contains("scene 0", output);
        Assert.StartsWith("ui: Success", Ui(output));
    }

    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    static Vector3 Position(string name) => Find(name).transform.position;
    /// <summary>
    /// Skips inactive objects and throws when nothing matches.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects().First(g => g.name == name && g.activeInHierarchy);
    static Enemy[] Enemies => Object.FindObjectsOfType<Enemy>();
    /// <summary>
    /// Reads the private hp field of PlayerHP by reflection.
    /// </summary>
    static int Hp => (int)typeof(PlayerHP).GetField("hp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Player.GetComponent<PlayerHP>());
    /// <summary>
    /// Matches whole trimmed lines, so a sound counts only under its exact name.
    /// </summary>
    static int Count(string output, string text) => output.Split('\n').Count(l => l.Trim() == text);
    /// <summary>
    /// Takes the last ui line printed and throws if there is none.
    /// </summary>
    static string Ui(string output) => output.Split('\n').Last(l => l.StartsWith("ui:")).Trim();
}
