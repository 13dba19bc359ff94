/*
 * Tests the game end to end through Program's builders, stepping an Engine one frame
 * (Engine.Frame) or for a span of seconds (Engine.Run) and then checking scene objects, text,
 * transforms and PlayerPrefs. Each test begins from the cleared scene the constructor leaves and
 * ends with Engine.Quit in Dispose. Input, Network, PlayerPrefs, Console output and an environment
 * variable are shared static state, which is why the assembly attribute turns off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game through the start's builders; each test starts from a cleared scene and quits.</summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this clear runs before each one, whatever the
    /// previous test left in the scene.
    /// </summary>
    public GameTests() => Engine.Clear();

    public void Dispose() => Engine.Quit();

    [Fact]
    public void HostShowsItsCodeAndPlayersJoinByScanningItOrByTheFixedAddress()
    {
        // Console output goes into this writer so that later asserts can count the "Se conecto"
        // messages.
        var log = new StringWriter();
        Console.SetOut(log);
        Application.levels[2] = Program.Game;
        Program.Menu();
        var server = Engine.Find<Server>();
        server.startServer();
        Engine.Frame();
        Assert.True(Network.isServer);
        Assert.Equal("true", server.estado);

        // The screen, which holds the host's code, is saved to a temporary file and WEBCAM points
        // at it, so the scanner reads that image.
        string frame = Path.GetTempFileName();
        GUI.SaveScreen(frame);
        Environment.SetEnvironmentVariable("WEBCAM", frame);
        Program.Scanner();
        var scanner = Engine.Find<BarcodeCam>();
        // Polls for at most 90 frames and stops as soon as the scanner reports a connection.
        for (int i = 0; i < 90 && !scanner.isConnected; i++)
            Engine.Frame();
        // The variable and the file are removed before the asserts, so a failing assert cannot
        // leave them behind for later tests.
        Environment.SetEnvironmentVariable("WEBCAM", null);
        File.Delete(frame);
        Assert.True(scanner.isConnected);
        Assert.Equal("127.0.0.1", scanner.LastResult);
        // One Player object belongs to the host and one to the client that scanned the code.
        Assert.Equal(2, Engine.scene.Count(o => o.name == "Player"));
        Engine.Frame();
        Assert.Contains("Se conecto", log.ToString());

        // This second join uses the fixed address rather than a scan, so the log now holds two "Se
        // conecto" lines.
        Engine.Find<Cliente>().ConnectToServer();
        Engine.Frame();
        Assert.Equal(2, Regex.Matches(log.ToString(), "Se conecto").Count);
    }

    [Fact]
    public void SpawnManagerScattersFiftyBranchesAndFiftyBottlesAtWholePositionsInRange()
    {
        var spawner = new GameObject("SpawnManager").AddComponent<SpawnManager>();
        spawner.Branch = Program.Pickup("Branch");
        spawner.Water = Program.Pickup("Bottle");
        Engine.Frame();
        Assert.Equal(50, Engine.scene.Count(o => o.tag == "Branch"));
        Assert.Equal(50, Engine.scene.Count(o => o.tag == "Bottle"));
        Assert.All(Engine.scene.Where(o => o.tag != null).Select(o => o.transform.position), p =>
        {
            // A position is whole when it equals its own floor.
            Assert.True(p.x == Math.Floor(p.x) && p.y == Math.Floor(p.y));
            Assert.True(-48 <= Math.Min(p.x, p.y) && Math.Max(p.x, p.y) <= 47);
        });
    }

    [Fact]
    public void PlayerWalksTowardTheTouchOverTheMouseIdlesWithoutAndWrapsPastItsLimit()
    {
        var player = Program.Player();
        var animator = player.GetComponent<Animator>();
        Input.mouseHeld = true;
        // The mouse is 280 pixels right of the centre (320, 240) used below; x near 1.5 after 0.5
        // s means about 3 units per second.
        Input.mousePosition = new Vector3(600, 240, 0);
        Engine.Run(0.5f);
        Assert.InRange(player.transform.position.x, 1.4f, 1.6f);
        Assert.Equal("r", animator.lastTrigger);

        // The touch sits below the centre and wins over the mouse, which is still held, so the
        // player moves down.
        Input.touch = new Touch { position = new Vector2(320, 40), phase = TouchPhase.Stationary };
        Engine.Run(0.5f);
        Assert.InRange(player.transform.position.y, -1.6f, -1.4f);
        Assert.Equal("d", animator.lastTrigger);

        Input.touch = null;
        Input.mouseHeld = false;
        var at = player.transform.position;
        Engine.Frame();
        Assert.Equal(at, player.transform.position);
        Assert.Equal("i", animator.lastTrigger);

        // One frame's step takes x past 47, and the player reappears just beyond -48.
        player.transform.position = new Vector3(47.95f, 0, 0);
        Input.mouseHeld = true;
        Engine.Frame();
        Assert.InRange(player.transform.position.x, -48.1f, -48f);
    }

    [Fact]
    public void HydrationFallsToItsFloorAndTheDriftGrowsWithThirst()
    {
        var player = Program.Player();
        // After one second the stored value is about 99, so the default loss is about 1 per
        // second.
        Engine.Run(1);
        Assert.InRange(PlayerPrefs.GetFloat("Hidratation"), 98.9f, 99.1f);
        // The huge loss drives hydration to its floor of -50 in one frame, and the zero timer
        // forces a new drift direction of -1 or 1.
        player.hidratationLossPerSecond = 10000;
        player.errorFactorDirection = 0;
        player.timeBeforeChangingErrorFactorDirection = 0;
        Engine.Frame();
        Assert.Equal(-50, player.hidratation);
        Assert.Contains(player.errorFactorDirection, new[] { -1, 1 });

        // Held at the screen's centre, the player moves only by the drift, diagonally.
        Input.mouseHeld = true;
        Input.mousePosition = new Vector3(320, 240, 0);
        Engine.Frame();
        // The step is read as the position, since the player started at the origin.
        Vector2 step = player.transform.position;
        Assert.Equal(step.x, step.y);
        // With direction 1 the step is 0.1 × √0.5 ≈ 0.0707 on each axis, compared to 3 decimals.
        Assert.Equal(player.errorFactorDirection * 0.1f * Math.Sqrt(0.5), step.x, 3);
    }

    [Fact]
    public void BranchesAndBottlesArePickedUpBranchesDeliveredAndHolesSendBack()
    {
        var player = Program.Player();
        var hud = Program.Hud();
        var burningMan = Program.Places();
        // Half a unit away, the branch is reached within two frames.
        Network.Instantiate(Program.Pickup("Branch"), new Vector3(0.5f, 0, 0), default, 0);
        Engine.Run(2 / 30f);
        Assert.Equal("x1", hud.branchesText.text);
        Assert.Equal(1, player.POP.plays);

        player.hidratation = 10;
        Network.Instantiate(Program.Pickup("Bottle"), player.transform.position, default, 0);
        Engine.Frame();
        Assert.Equal(100, player.hidratation);
        Assert.Equal(1, player.POP2.plays);
        Assert.DoesNotContain(Engine.scene, o => o.tag == "Branch" || o.tag == "Bottle");

        player.transform.position = Program.burningManPosition;
        Engine.Run(2 / 30f);
        Assert.Equal(1, burningMan.amountBranches);
        Assert.Equal("x0", hud.branchesText.text);

        player.hidratation = 50;
        // The hole puts the player back at (0, -1, 0) and refills hydration to 100.
        player.transform.position = Program.holePosition;
        Engine.Frame();
        Assert.Equal(new Vector3(0, -1, 0), player.transform.position);
        Assert.Equal(100, player.hidratation);
        Assert.Equal(1, player.DROP.plays);
    }

    [Theory]
    [InlineData(0, "burning0")]
    [InlineData(25, "burning1")]
    [InlineData(50, "burning3")]
    public void TheBurningManShowsTheSpriteForItsTotal(int branches, string sprite)
    {
        var burningMan = Program.Places();
        burningMan.amountBranches = branches;
        burningMan.SetNewState();
        Assert.Equal(sprite, burningMan.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Theory]
    [InlineData(-20f, "Hidratation: 0%")]
    [InlineData(47.36f, "Hidratation: 47.4%")]
    public void TheHudShowsHydrationFlooredAtZeroToOneDecimal(float hidratation, string text)
    {
        var hud = Program.Hud();
        // -20 shows as 0%, and 47.36 rounds to 47.4%.
        PlayerPrefs.SetFloat("Hidratation", hidratation);
        Engine.Frame();
        Assert.Equal(text, hud.hidrationText.text);
    }

    [Fact]
    public void TheClockRunsAt180TimesRealTimeWrapsAfterADayAndTurnsTheSun()
    {
        var clock = Program.Clock();
        // 13 × 3600 + 5 × 60 = 47100 seconds.
        clock.actualTime = 13 * 3600 + 5 * 60;
        Engine.Frame();
        Assert.Equal("13:05", clock.GetComponent<Text>().text);
        Assert.True(clock.sun.transform.rotation.eulerAngles.y > 0);

        // One second before midnight, two 1/30 s frames at 180× add 12 game seconds: 86411 wraps
        // to 11 s, shown as 00:00.
        clock.actualTime = 86399;
        Engine.Run(2 / 30f);
        Assert.Equal("00:00", clock.GetComponent<Text>().text);
    }

    [Fact]
    public void TheBackgroundScrollsAndThePlayerGetsAnOpaqueRandomTint()
    {
        var paralax = Program.Background();
        var player = Program.Player();
        // The time is read before the frame, and the offset must equal it times scrollSpeed.
        float time = Time.time;
        Engine.Frame();
        Assert.Equal(time * paralax.scrollSpeed, paralax.GetComponent<Renderer>().material.mainTextureOffset.x);
        var color = player.GetComponent<SpriteRenderer>().color;
        Assert.All(new[] { color.r, color.g, color.b }, c => Assert.InRange(c, 0, 1));
        Assert.Equal(1, color.a);
    }
}
