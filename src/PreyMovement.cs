/*
 * Moves a catchable creature with two separate motions: a vertical bob that reverses every
 * floatingDuration seconds, and horizontal wandering in a random direction for a random time. Each
 * motion is skipped when its speed is not positive. When the creature drifts out of bounds, it
 * frees its spawn point through a static event and destroys itself.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PreyMovement : MonoBehaviour
{
    [Header("Floating")]
    [SerializeField] private float floatingSpeed;
    [SerializeField] private float floatingDuration;
    private float floatingTimer;
    private bool floatingUp;

    [Header("Movement")]
    [SerializeField] private float moveSpeed;
    [SerializeField] private float movingMinTime;
    [SerializeField] private float movingMaxTime;
    private float movingTimer;
    private float moveDirection;

    private Rigidbody2D rb;
    public static event System.Action<Transform> MakeSpawnLocationAvailable;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // A random starting timer and direction keep separate creatures out of step with each
        // other.
        floatingTimer = Random.Range(0, floatingDuration);
        floatingUp = Random.Range(0f, 1f) > 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        if(floatingSpeed > 0)
            Float();
        if(moveSpeed > 0)
            Move();

        // Leaving the x range of -8 to 8 destroys the creature and frees its spawn point.
        if(Mathf.Abs(rb.position.x) > 8)
        {
            ObjectInfo info = GetComponent<ObjectInfo>();
            if(info != null)
            {
                MakeSpawnLocationAvailable?.Invoke(info.spawnLocation);
            }
            Destroy(gameObject);
        }
    }

    private void Float()
    {

        Vector2 movement = new Vector2(0, (floatingUp ? 1 : -1) * floatingSpeed * Time.deltaTime);
        rb.position += movement;

        floatingTimer -= Time.deltaTime;

        if (floatingTimer <= 0)
        {
            floatingUp = !floatingUp;
            floatingTimer = floatingDuration;
        }
    }

    private void Move()
    {
        Vector2 movement = new Vector2(moveDirection * moveSpeed * Time.deltaTime, 0);
        rb.position += movement;

        movingTimer -= Time.deltaTime;
        if(movingTimer <= 0)
        {
            movingTimer = Random.Range(movingMinTime, movingMaxTime);
            // The integer overload excludes its maximum, so the direction is -1, 0 or 1. Since
            // movingTimer starts at zero, the first call already picks one.
            moveDirection = Random.Range(-1, 2);
        }
    }
}
