/*
 * Stretches a two-point LineRenderer between two assigned transforms, and rewrites both endpoints
 * every frame so the line follows them as they move.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class FishingLine : MonoBehaviour
{
    [SerializeField] private Transform startObject;
    [SerializeField] private Transform endObject;
    private LineRenderer line;
    private void Start()
    {
        line = GetComponent<LineRenderer>();
    }
    void Update()
    {
        line.SetPosition(0, startObject.position);
        line.SetPosition(1, endObject.position);
    }
}
