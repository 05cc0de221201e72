// The host's part: builds the game's scene in code from the real classes, as the editor would hold
// it, then runs it at 1/60 s a frame from steps of held keys and frame counts, e.g. D:90 -:120 A:30.
using System;
using System.Linq;
using TMPro;
using UnityEngine;

GameObject canvas = new GameObject("Canvas");
// A prefab is kept out of the scene: no frame runs it and no contact reaches it, so it serves only
// as a template to clone.
GameObject popupPrefab = GameObject.Prefab("Popup");
popupPrefab.AddComponent<TMP_Text>();
// Set writes fields by name through reflection; a misspelt name finds no field and throws.
Engine.Set(canvas.AddComponent<TextPopup>(), "canvas", canvas.AddComponent<Canvas>());

GameObject score = new GameObject("Score");
score.AddComponent<TMP_Text>().text = "0";
score.AddComponent<ScoreText>();
new GameObject("ScoreManager").AddComponent<ScoreManager>();

GameObject hook = new GameObject("Hook");
hook.transform.position = new Vector3(0, -14, 0);
hook.AddComponent<Rigidbody2D>();
hook.AddComponent<CircleCollider2D>();
// Speeds are per second, so at 1/60 s a frame riseSpeed 5 moves the hook about 0.083 a frame.
Engine.Set(hook.AddComponent<PlayerMovement>(), "riseSpeed", 5f, "reelSpeed", -6f, "moveSpeed", 3f,
    "textPopup", canvas.GetComponent<TextPopup>(), "popupPrefab", popupPrefab, "scorePopupDuration", 1f);
hook.AddComponent<HookCollision>();

GameObject rodTip = new GameObject("RodTip");
rodTip.transform.position = new Vector3(0, 12, 0);
LineRenderer line = rodTip.AddComponent<LineRenderer>();
Engine.Set(rodTip.AddComponent<FishingLine>(), "startObject", rodTip.transform, "endObject", hook.transform);

GameObject fish = Obstacle("Fish", 100, 1);
Engine.Set(fish.AddComponent<PreyMovement>(), "floatingSpeed", 0.5f, "floatingDuration", 1f,
    "moveSpeed", 0.25f, "movingMinTime", 1f, "movingMaxTime", 3f);
fish.AddComponent<Fish>();
GameObject rock = Obstacle("Rock", -50, 0.5f);
rock.AddComponent<Rock>();

GameObject spawner = new GameObject("Spawner");
Engine.Set(spawner.AddComponent<ObstacleSpawner>(), "fadeInTime", 1f).obstacles = new[] { fish, rock };
foreach ((float x, float y) in new[] { (-0.5f, -8f), (0.5f, -3f), (-0.5f, 2f), (0.5f, 7f) })
{
    GameObject point = new GameObject("SpawnPoint");
    point.transform.position = new Vector3(x, y, 0);
    point.transform.SetParent(spawner.transform);
}

int frames = 0;
foreach (string step in args)
{
    // D:90 holds D for 90 frames, -:120 holds nothing because the dash is stripped, and AD:30
    // holds both; a missing colon or a lowercase or unknown letter throws.
    string[] keysAndFrames = step.Split(':');
    // Clearing per step releases any key that the step does not list again.
    Input.held.Clear();
    foreach (char key in keysAndFrames[0].Replace("-", ""))
        Input.held.Add(Enum.Parse<KeyCode>(key.ToString()));
    for (int i = int.Parse(keysAndFrames[1]); i > 0; i--)
    {
        Engine.Step(1f / 60);
        if (++frames % 30 == 0)
            Show();
    }
}
// A last partial half second still gets a row: 100 frames print at 30, 60, 90 and 100.
if (frames % 30 != 0)
    Show();

void Show()
{
    // Find skips prefabs and destroyed objects, so only spawned obstacles are listed; each has a
    // SpriteRenderer because Obstacle adds one.
    string obstacles = string.Join(" ", Engine.Find<ObjectInfo>().Select(o => $"{o.gameObject.name}{o.transform.position} a={o.GetComponent<SpriteRenderer>().color.a:F2}"));
    string popups = string.Join(" ", canvas.transform.Cast<Transform>().Select(t => t.GetComponent<TMP_Text>())
        .Select(p => $"\"{p.text}\" rgb({p.color.r:F0},{p.color.g:F0},{p.color.b:F0}) a={p.alpha:F2}"));
    Console.WriteLine($"t={frames / 60f:F2} hook{hook.transform.position} line{line.GetPosition(0)}-{line.GetPosition(1)} score {score.GetComponent<TMP_Text>().text} | {obstacles} | {popups}");
}

GameObject Obstacle(string name, int scoreValue, float movementMultiplier)
{
    GameObject prefab = GameObject.Prefab(name);
    // The hook catches only objects with this tag; the tests show an untagged collider left in
    // place.
    prefab.tag = "Catchable";
    ObjectInfo info = prefab.AddComponent<ObjectInfo>();
    info.scoreValue = scoreValue;
    info.movementMultiplier = movementMultiplier;
    prefab.AddComponent<SpriteRenderer>();
    prefab.AddComponent<Rigidbody2D>();
    // With the hook's default radius of 0.5, a contact starts once the centres are within 1.25.
    prefab.AddComponent<CircleCollider2D>().radius = 0.75f;
    return prefab;
}
