/*
 * Raises a static event carrying the ObjectInfo of any trigger collider tagged Catchable that this
 * object touches.
 */
using UnityEngine;

public class HookCollision : MonoBehaviour
{
    public static event System.Action<ObjectInfo> CaughtObject;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Catchable"))
        {
            CaughtObject?.Invoke(other.GetComponent<ObjectInfo>());
        }
    }
}
