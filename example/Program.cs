/*
 * Runs the game without a window, driven from the command line. The mode argument picks which
 * level builder runs first, and whether the menu's server starts or its client connects. After one
 * engine frame, each input line becomes simulated mouse, touch or waiting time, and a status line
 * is printed after it. The level builders create the scene objects directly and set their fields
 * from the constants below. Scanner and Game share PlayerPrefab, so the player is set up the same
 * way in both.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the menu (level 0), the scanner (level 1) and the game (level 2) on the engine
/// stand-in, presses the menu's button for the mode, then runs the typed commands.
/// </summary>
public static class Program
{
    // The scene's values, in one place.
    const float walkingSpeed = 3, limit = 48, hidratation = 100, hidratationLossPerSecond = 1;
    const float hidratationErrorMoveFactor = 2, secondsBetweenDriftChanges = 5, scrollSpeed = 0.1f;
    /// <summary>
    /// Both spots are 3 units from the origin, where the player starts. Triggers fire only when
    /// centres are under 1 unit apart, so neither touches the player at the start.
    /// </summary>
    public static readonly Vector3 burningManPosition = new Vector3(3, 0, 0), holePosition = new Vector3(0, -3, 0);

    public static void Main(string[] args)
    {
        // With no arguments this is null, which the check below rejects, so the usage line is
        // printed.
        string mode = args.FirstOrDefault();
        if (!new[] { "host", "join", "connect" }.Contains(mode))
        {
            Console.WriteLine("usage: Example.exe host|join|connect");
            return;
        }
        Application.levels[0] = Menu;
        Application.levels[1] = Scanner;
        Application.levels[2] = Game;
        // Builders run at once, so the Server or Cliente that the menu just created can be found
        // on the next lines. Join goes straight to the scanner, which has neither.
        Application.LoadLevel(mode == "join" ? 1 : 0);
        if (mode == "host")
            Engine.Find<Server>().startServer();
        if (mode == "connect")
            Engine.Find<Cliente>().ConnectToServer();
        // One frame before any command sends OnEnable and Start to every component built so far,
        // so the first command's frames start from a set-up scene.
        Engine.Frame();
        string line;
        // Reading stops at end of input. Quit then sends OnApplicationQuit and OnDestroy and
        // closes the network.
        while ((line = Console.ReadLine()) != null)
        {
            Command(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            Console.WriteLine(State());
        }
        Engine.Quit();
    }

    /// <summary>mouse X Y S, touch X Y S, wait S or shot FILE; the input is let go afterwards.</summary>
    static void Command(string[] words)
    {
        // Invariant culture lets "0.5" parse the same under every locale. A missing or non-numeric
        // word throws here.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        // With two words or fewer the position is (0,0). It is unused then, since only mouse and
        // touch read it.
        var at = words.Length > 2 ? new Vector2(Number(1), Number(2)) : default;
        // An empty line or an unknown word matches no case: no time passes, but the input is still
        // released and the state printed.
        switch (words.FirstOrDefault())
        {
            case "mouse":
                Input.mouseHeld = true;
                Input.mousePosition = at;
                // Frames run for round(seconds / deltaTime). For example, 0.5 s at 1/30 s a frame
                // gives 15 frames, all with the button held at this screen position.
                Engine.Run(Number(3));
                break;
            case "touch":
                // The touch stays Stationary for every frame of the command; no Began phase is
                // ever sent.
                Input.touch = new Touch { position = at, phase = TouchPhase.Stationary };
                Engine.Run(Number(3));
                break;
            case "wait":
                Engine.Run(Number(1));
                break;
            case "shot":
                // Saves what the last frame's OnGUI calls drew, because the screen is cleared at
                // the start of each frame's OnGUI pass.
                GUI.SaveScreen(words[1]);
                break;
        }
        // Input is held only for the frames of its own command, so a later wait runs with nothing
        // pressed.
        Input.mouseHeld = false;
        Input.touch = null;
    }

    /// <summary>
    /// Each part is left out when its component is not in the scene. For example, in join mode the
    /// player exists only as a prefab outside the scene, so only the time and object count appear.
    /// </summary>
    static string State()
    {
        var player = Engine.Find<PlayerController>();
        var hud = Engine.Find<PlayerUIController>();
        var clock = Engine.Find<TimeController>();
        var burningMan = Engine.Find<BurningManController>();
        return $"t={Time.time:0.0}"
            + (player == null ? "" : $" player=({player.transform.position.x:0.00},{player.transform.position.y:0.00}) {player.GetComponent<Animator>().lastTrigger}")
            + (hud == null ? "" : $" {hud.branchesText.text} {hud.hidrationText.text}")
            + (clock == null ? "" : $" clock={clock.GetComponent<Text>().text}")
            + (burningMan == null ? "" : $" burningMan={burningMan.amountBranches} {burningMan.GetComponent<SpriteRenderer>().sprite.name}")
            + $" objects={Engine.scene.Count}";
    }

    public static void Menu()
    {
        new GameObject("Server").AddComponent<Server>();
        new GameObject("Cliente").AddComponent<Cliente>();
    }

    /// <summary>
    /// The player prefab stays out of the scene, so it neither updates nor collides; the BarcodeCam
    /// only holds it.
    /// </summary>
    public static void Scanner() => new GameObject("BarcodeCam").AddComponent<BarcodeCam>().playerObj = PlayerPrefab();

    public static void Game()
    {
        new GameObject("CodeGen").AddComponent<CodeGen>();
        var spawner = new GameObject("SpawnManager").AddComponent<SpawnManager>();
        // These prefabs stay out of the scene and are only handed to the spawner.
        spawner.Branch = Pickup("Branch");
        spawner.Water = Pickup("Bottle");
        // Creation order is scene order, which sets the order of Start and Update calls and which
        // component Find returns first.
        Player();
        Places();
        Hud();
        Clock();
        Background();
    }

    public static GameObject PlayerPrefab()
    {
        var prefab = new GameObject("Player", true);
        var player = prefab.AddComponent<PlayerController>();
        // Four separate sources are wired by field, because GetComponent<AudioSource> would always
        // return only the first.
        player.BGM = prefab.AddComponent<AudioSource>();
        player.POP = prefab.AddComponent<AudioSource>();
        player.POP2 = prefab.AddComponent<AudioSource>();
        player.DROP = prefab.AddComponent<AudioSource>();
        player.walkingSpeed = walkingSpeed;
        player.xLimit = player.yLimit = limit;
        player.hidratation = hidratation;
        player.hidratationLossPerSecond = hidratationLossPerSecond;
        player.hidratationErrorMoveFactor = hidratationErrorMoveFactor;
        player.timeBeforeChangingErrorFactorDirection = secondsBetweenDriftChanges;
        prefab.AddComponent<Animator>();
        prefab.AddComponent<Collider2D>();
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<RandomizeColor>();
        // Camera.main returns the first Camera in the scene, which is the player's copy once it is
        // instantiated, so screen points map around the player.
        prefab.AddComponent<Camera>();
        return prefab;
    }

    public static PlayerController Player()
    {
        var prefab = PlayerPrefab();
        // Network.Instantiate repoints the copy's fields that refer to the prefab's own parts,
        // such as BGM and POP, to the copy's parts. Without that, the scene player would play the
        // prefab's sources.
        return Network.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation, 0).GetComponent<PlayerController>();
    }

    /// <summary>A branch or bottle prefab.</summary>
    public static GameObject Pickup(string tag)
    {
        // The tag equals the name, Branch or Bottle, and the sprite carries the same name.
        var prefab = new GameObject(tag, true) { tag = tag };
        prefab.AddComponent<Collider2D>();
        prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = tag };
        return prefab;
    }

    /// <summary>The burning man and a hole.</summary>
    public static BurningManController Places()
    {
        var burningMan = new GameObject("BurningMan") { tag = "BurningMan" };
        burningMan.transform.position = burningManPosition;
        burningMan.AddComponent<Collider2D>();
        var controller = burningMan.AddComponent<BurningManController>();
        // Four sprites named burning0 to burning3; State prints whichever one the renderer
        // currently shows.
        controller.sprites = Enumerable.Range(0, 4).Select(i => new Sprite { name = "burning" + i }).ToList();
        controller.divisionFactor = 10;
        burningMan.AddComponent<SpriteRenderer>().sprite = controller.sprites[0];
        var hole = new GameObject("Hole") { tag = "Hole" };
        hole.transform.position = holePosition;
        // The hole has a collider but no script, so it is known to others only by its tag when
        // they touch it.
        hole.AddComponent<Collider2D>();
        return controller;
    }

    public static PlayerUIController Hud()
    {
        var hud = new GameObject("HUD").AddComponent<PlayerUIController>();
        hud.branchesText = new GameObject("Branches").AddComponent<Text>();
        hud.hidrationText = new GameObject("Hidratation").AddComponent<Text>();
        return hud;
    }

    public static TimeController Clock()
    {
        var clock = new GameObject("Clock");
        // The Text sits on the clock's own object, which is where State reads it from.
        clock.AddComponent<Text>();
        var controller = clock.AddComponent<TimeController>();
        controller.sun = new GameObject("Sun");
        return controller;
    }

    public static Paralax Background()
    {
        var background = new GameObject("Background");
        background.AddComponent<Renderer>();
        var paralax = background.AddComponent<Paralax>();
        paralax.scrollSpeed = scrollSpeed;
        return paralax;
    }
}
