using UnityEngine;

/// <summary>
/// Empty behaviour; holds no state and runs nothing per frame.
/// </summary>
public class Rock : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
