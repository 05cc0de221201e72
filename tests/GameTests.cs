/*
 * Drives the game's components through small scenes built in code, stepping the shared engine at
 * 0.25 s a frame, so each per-second speed moves a quarter as far per frame. Helpers assemble the
 * pieces: Hook wires the hook to a score display, a popup canvas and a popup prefab, Catchable
 * tags and scores an object, Spawner adds a fish prefab with spawn points, and Land runs frames
 * until the catches are gone. Dispose empties the scene and input after each test.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The scene and the static events are shared: one test at a time, each leaving an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the real classes joined as a scene joins them, at 0.25 s a frame.
/// </summary>
public class GameTests : System.IDisposable
{
    private GameObject hook, canvas, score;

    /// <summary>
    /// xUnit disposes each test's instance after the test; Clear marks every object destroyed and
    /// steps a zero-length frame, so OnDisable reaches them.
    /// </summary>
    public void Dispose() => Engine.Clear();

    private static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Step(0.25f);
    }

    private static GameObject At(string name, float x, float y)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>The hook with its score and popups: rises 0.5, reels 1 and steers 0.25 a frame.</summary>
    private Rigidbody2D Hook(float x, float y)
    {
        canvas = At("Canvas", 0, 0);
        GameObject popup = GameObject.Prefab("Popup");
        popup.AddComponent<TMP_Text>();
        Engine.Set(canvas.AddComponent<TextPopup>(), "canvas", canvas.AddComponent<Canvas>());
        score = At("Score", 0, 0);
        score.AddComponent<TMP_Text>();
        score.AddComponent<ScoreText>();
        score.AddComponent<ScoreManager>();
        hook = At("Hook", x, y);
        hook.AddComponent<CircleCollider2D>();
        Engine.Set(hook.AddComponent<PlayerMovement>(), "riseSpeed", 2f, "reelSpeed", -4f, "moveSpeed", 1f,
            "textPopup", canvas.GetComponent<TextPopup>(), "popupPrefab", popup, "scorePopupDuration", 1f);
        hook.AddComponent<HookCollision>();
        return hook.AddComponent<Rigidbody2D>();
    }

    private static ObjectInfo Catchable(GameObject go, int scoreValue, float movementMultiplier = 1)
    {
        go.tag = "Catchable";
        go.AddComponent<CircleCollider2D>();
        go.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.8f);
        ObjectInfo info = go.AddComponent<ObjectInfo>();
        info.scoreValue = scoreValue;
        info.movementMultiplier = movementMultiplier;
        return info;
    }

    /// <summary>Puts the catches on the rising hook and runs until it has landed them.</summary>
    private void Land(params ObjectInfo[] catches)
    {
        foreach (ObjectInfo c in catches)
            c.transform.position = hook.transform.position;
        // A catch on the hook sits at distance 0, so the next contact check fires. The loop ends
        // once every catch has left Engine.objects, which happens at the end of the frame that
        // destroyed it, or after 8 frames.
        for (int i = 0; i < 8 && catches.Any(c => Engine.objects.Contains(c.gameObject)); i++)
            Run(1);
    }

    /// <summary>Spawn points at y 5, out of the hook's way; the prefab's alpha is 0.8.</summary>
    private static void Spawner(params float[] xs)
    {
        GameObject go = At("Spawner", 0, 0);
        Engine.Set(go.AddComponent<ObstacleSpawner>(), "fadeInTime", 1f).obstacles = new[] { Catchable(GameObject.Prefab("Fish"), 100).gameObject };
        foreach (float x in xs)
            At("Point", x, 5).transform.SetParent(go.transform);
    }

    [Fact]
    public void HookRisesSteersTurnsAtTheWaterLineAndRisesAgainFromTheBottom()
    {
        Rigidbody2D rb = Hook(0, 10);
        Run(1);
        Assert.Equal(new Vector2(0, 10.5f), rb.position);
        Input.held.Add(KeyCode.D);
        Run(1);
        Assert.Equal(new Vector2(0.25f, 11), rb.position);
        Input.held.Add(KeyCode.A);
        Run(1);
        Assert.Equal(new Vector2(0.25f, 11.5f), rb.position);
        Input.held.Remove(KeyCode.D);
        // Having turned at the water line, the hook now reels down at -1 a frame while A alone
        // steers it back: (0.25, 11.5) becomes (0, 10.5).
        Run(1);
        Assert.Equal(new Vector2(0, 10.5f), rb.position);
        Input.held.Clear();
        // Below the bottom it rises again: -14.5 + 0.5 = -14.
        rb.position = new Vector2(0, -14.5f);
        Run(1);
        Assert.Equal(new Vector2(0, -14), rb.position);
    }

    [Fact]
    public void HookCatchesTaggedObjectsOnceAndReelsAtTheirMultiplier()
    {
        Rigidbody2D rb = Hook(0, 0);
        ObjectInfo rock = Catchable(At("Rock", 0, 1.5f), -50, 0.5f);
        GameObject weed = At("Weed", 0, -1.5f);
        weed.AddComponent<CircleCollider2D>();
        // Frame 1 lifts the hook to 0.5, exactly the radius sum of 1 from the rock at 1.5, which
        // counts as touching, so the rock is caught; frame 2 reels at -1 times the rock's 0.5
        // multiplier, taking the hook to 0 and the rock with it to 1.
        Run(2);
        Assert.Equal(new Vector2(0, 0), rb.position);
        Assert.Equal(new Vector3(0, 1, 0), rock.transform.position);
        // Two more frames bring the hook to -1, within reach of the weed, which stays put because
        // it has no Catchable tag.
        Run(2);
        Assert.Equal(new Vector3(0, -1.5f, 0), weed.transform.position);
        // Pulling the rock out of reach and back ends and restarts the contact, so a second
        // trigger fires; the -50 score shows the rock counted once.
        rock.transform.position += new Vector3(5, 0, 0);
        Run(1);
        rock.transform.position += new Vector3(-5, 0, 0);
        Run(30);
        Assert.Equal("-50", score.GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void LandingScoresEveryCatchDestroysItAndSendsTheHookUp()
    {
        Rigidbody2D rb = Hook(0, -13.5f);
        Land(Catchable(At("Fish", 0, 0), 100), Catchable(At("Rock", 0, 0), -50));
        Assert.Equal("50", score.GetComponent<TMP_Text>().text);
        Assert.Empty(Engine.Find<ObjectInfo>());
        Assert.Equal(-14.5f, rb.position.y);
    }

    [Fact]
    public void LandingShowsAPopupPerCatchThatRisesFadesAndGoes()
    {
        Hook(0, -13.5f);
        Land(Catchable(At("Fish", 0, 0), 100), Catchable(At("Rock", 0, 0), -50));
        TMP_Text[] popups = canvas.transform.Cast<Transform>().Select(t => t.GetComponent<TMP_Text>()).ToArray();
        Assert.Equal(new[] { "+100", "-50" }, popups.Select(p => p.text));
        Assert.Equal(Color.green, popups[0].color);
        Assert.Equal(Color.red, popups[1].color);
        float y = popups[0].transform.position.y;
        // Alpha falls 0.25 a frame over the 1 s scorePopupDuration: 0.75 after one frame, 0.25
        // after three, and after four the popups are gone.
        Run(1);
        Assert.Equal(y + 0.25f, popups[0].transform.position.y);
        Assert.Equal(0.75f, popups[0].alpha);
        Run(2);
        Assert.Equal(0.25f, popups[1].alpha);
        Run(1);
        Assert.Empty(canvas.transform.Cast<Transform>());
    }

    [Fact]
    public void SpawnerSpawnsAMirroredObstacleThatFadesIn()
    {
        Spawner(3);
        // The first frame spawns the fish at the point's x of 3 with x scale -1 and alpha 0;
        // fading over fadeInTime 1 s, alpha reaches 0.4 two frames later and the prefab's 0.8
        // after four.
        Run(1);
        SpriteRenderer sprite = Engine.Find<SpriteRenderer>().Single();
        Assert.Equal(new Vector3(3, 5, 0), sprite.transform.position);
        Assert.Equal(new Vector3(-1, 1, 1), sprite.transform.localScale);
        Assert.Equal(0, sprite.color.a);
        Run(2);
        Assert.Equal(0.4f, sprite.color.a, 3);
        Run(2);
        Assert.Equal(0.8f, sprite.color.a, 3);
    }

    [Fact]
    public void LandingSpawnsTheShortfallOnFreePointsOnly()
    {
        Hook(0, -13.5f);
        Spawner(-3, 0, 3);
        Run(1);
        Land(Catchable(At("Crab", 0, 0), 100));
        // The landed crab is destroyed, so the two left are spawned obstacles.
        Assert.Equal(2, Engine.Find<ObjectInfo>().Count);
        // Two catches free the same point: it is free once, so two of the three wanted spawn.
        Transform taken = Engine.Find<ObjectInfo>()[0].spawnLocation;
        ObjectInfo first = Catchable(At("Shell", 0, 0), 100), second = Catchable(At("Shell", 0, 0), 100);
        first.spawnLocation = second.spawnLocation = taken;
        Land(first, second);
        Assert.Equal(4, Engine.Find<ObjectInfo>().Count);
    }

    [Fact]
    public void PreyBobsWandersAndIsDestroyedPastTheEdge()
    {
        GameObject prey = At("Prey", 0, 0);
        Rigidbody2D rb = prey.AddComponent<Rigidbody2D>();
        Engine.Set(prey.AddComponent<PreyMovement>(), "floatingSpeed", 1f, "floatingDuration", 1f,
            "moveSpeed", 2f, "movingMinTime", 1f, "movingMaxTime", 1f);
        var steps = new List<Vector2>();
        for (int i = 0; i < 12; i++)
        {
            Vector2 before = rb.position;
            Run(1);
            steps.Add(new Vector2(rb.position.x - before.x, rb.position.y - before.y));
        }
        Assert.All(steps, s => Assert.Equal(0.25f, Mathf.Abs(s.y)));
        Assert.All(steps, s => Assert.Contains(Mathf.Abs(s.x), new[] { 0f, 0.5f }));
        // After the first, random-length bob, it turns every floatingDuration (4 frames).
        int turn = Enumerable.Range(1, 4).First(i => steps[i].y != steps[i - 1].y);
        Assert.All(steps.Skip(turn).Take(4), s => Assert.Equal(steps[turn].y, s.y));
        Assert.Equal(-steps[turn].y, steps[turn + 4].y);
        rb.position = new Vector2(9, 0);
        Run(1);
        Assert.DoesNotContain(prey, Engine.objects);
        // A spawned one that wanders off frees its point, so the next landing refills it.
        Hook(0, -13.5f);
        Spawner(3);
        Run(1);
        GameObject wanderer = Engine.Find<ObjectInfo>().Single().gameObject;
        // The spawned clone has no Rigidbody2D, since Catchable adds none, so one is added before
        // PreyMovement.
        wanderer.AddComponent<Rigidbody2D>();
        wanderer.AddComponent<PreyMovement>();
        // Pushing it to x 9 destroys it as in the first half, freeing its point for the landing
        // below to fill, which leaves a single obstacle.
        wanderer.transform.position = new Vector3(9, 5, 0);
        Run(1);
        Land(Catchable(At("Crab", 0, 0), -50));
        Assert.Single(Engine.Find<ObjectInfo>());
    }

    [Fact]
    public void FishingLineFollowsTheRodTipAndTheHook()
    {
        GameObject rodTip = At("RodTip", 0, 12), end = At("Hook", 1, -3);
        LineRenderer line = rodTip.AddComponent<LineRenderer>();
        Engine.Set(rodTip.AddComponent<FishingLine>(), "startObject", rodTip.transform, "endObject", end.transform);
        // The end moves only after a first frame, so the asserts show that the line keeps tracking
        // it.
        Run(1);
        end.transform.position = new Vector3(2, -5, 0);
        Run(1);
        Assert.Equal(rodTip.transform.position, line.GetPosition(0));
        Assert.Equal(end.transform.position, line.GetPosition(1));
    }
}
