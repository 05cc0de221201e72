/*
 * Drives the fishing hook: it moves vertically at a speed that switches between rise and reel
 * values, steers sideways with A and D, and handles catches. HookCollision reports touched
 * objects, which are parented to the hook. Once the hook drops below y = -14, the catch is scored
 * through AddPoints, spawn points are freed, score popups are shown and ObstacleSpawner is asked
 * to top up obstacles. While hookActive is false, Update does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerMovement : MonoBehaviour
{
    [Header("Movement")]
    [Tooltip("How fast the hook moves up towards the surface")]
    [SerializeField] private float riseSpeed;
    [Tooltip("How fast you reel in your catch")]
    [SerializeField] private float reelSpeed;
    [Tooltip("Move speed in the horizontal axis")]
    [SerializeField] private float moveSpeed;
    private float speed;
    [HideInInspector] public bool rising;

    [Header("Popups")]
    [SerializeField] private TextPopup textPopup;
    [SerializeField] private GameObject popupPrefab;
    [SerializeField] private float scorePopupDuration;
    [HideInInspector] public bool hookActive = true;
    public static event Action<int> AddPoints;
    public static event Action<Transform> MakeSpawnLocationAvailable;
    public static event Action<int> SpawnObstacles;
    private Rigidbody2D rb;
    private List<ObjectInfo> caughtObjects = new List<ObjectInfo>();
    /// <summary>
    /// Target obstacle count sent with SpawnObstacles; it grows by one for each positive-score
    /// object landed.
    /// </summary>
    private int obstaclesTargetAmount = 1;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        hookActive = true;
        rising = true;
        speed = riseSpeed;

    }

    private void OnEnable()
    {
        HookCollision.CaughtObject += AttachObject;
    }

    private void OnDisable()
    {
        HookCollision.CaughtObject -= AttachObject;
    }

    // Update is called once per frame
    void Update()
    {
        if(!hookActive)
        {
            return;
        }
        int direction = (Convert.ToInt16(Input.GetKey(KeyCode.D)) - Convert.ToInt16(Input.GetKey(KeyCode.A))); //-1 : Left,  0 : Stationary, 1 : right
        float horizontalSpeed = direction * moveSpeed * Time.deltaTime;

        if (rb.position.y >= 11.5f) //Reached water level
        {
            rising = false;
            speed = reelSpeed;
        }
        else if (rb.position.y < -14.0f) //Start reeling in catch
        {
            TryCatchingObject();
        }

        

        // Vertical motion is speed times frame time, so the sign of whichever speed is current
        // decides direction. With speed 2 at 0.02 s per frame, the hook moves 0.04 units.
        rb.position = rb.position + new Vector2(horizontalSpeed, speed * Time.deltaTime);
    }
    private void AttachObject(ObjectInfo obj)
    {
        if (caughtObjects.Contains(obj)) //Already caught
        {
            return;
        }
        obj.transform.SetParent(gameObject.transform);
        caughtObjects.Add(obj);
        // Speed is rebuilt from reelSpeed on each catch, so only the latest multiplier applies.
        // For example, reelSpeed 4 with multiplier 0.5 gives 2, not the product of every caught
        // multiplier.
        speed = reelSpeed;
        speed = speed * obj.movementMultiplier;
        rising = false;
    }

    private void TryCatchingObject()
    {
        if(caughtObjects.Count <= 0) //Catch nothing
        {
            rising = true;
            speed = riseSpeed;
            return;
        }
        // Destroy takes effect after the current frame's update, so the list can still be iterated
        // here and is cleared afterwards.
        foreach (ObjectInfo info in caughtObjects)
        {
            AddPoints?.Invoke(info.scoreValue);
            if(info.spawnLocation != null)
            {
                MakeSpawnLocationAvailable?.Invoke(info.spawnLocation);
            }

            Vector3 popupPos = transform.position + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 2, 0);
            // Positive scores get a plus sign and green text, while zero and negative scores show
            // as they are in red, so 100 reads +100 and -50 reads -50.
            string text = (Math.Sign(info.scoreValue) == 1 ? "+" : "") + info.scoreValue.ToString();
            Color c = Math.Sign(info.scoreValue) == 1 ? Color.green : Color.red;
            Vector2 dir = new Vector2(UnityEngine.Random.Range(-1f, 1f), 1f);
            StartCoroutine(textPopup.Popup(popupPrefab, popupPos, text, scorePopupDuration, c, dir, true));

            if(info.scoreValue > 0) //Destroyed something Bad
            {
                obstaclesTargetAmount++;
            }
            Destroy(info.gameObject);

        }

        caughtObjects.Clear();

        rising = true;
        hookActive = true;
        speed = riseSpeed;
        SpawnObstacles?.Invoke(obstaclesTargetAmount);
    }
}
