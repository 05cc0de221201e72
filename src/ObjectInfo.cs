/*
 * Holds per-object data used by the hook: score, speed multiplier and spawn point.
 */
using UnityEngine;

public class ObjectInfo : MonoBehaviour
{
    public Transform spawnLocation;
    public int scoreValue = 100;
    public float movementMultiplier = 1;
}
