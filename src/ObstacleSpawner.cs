/*
 * Spawns obstacle prefabs at this object's child transforms, and keeps each spawn point in either
 * an available or an occupied list so that two live obstacles spawned here never share one. Start
 * registers every child and spawns one obstacle. After that, PlayerMovement asks for a target
 * count and spawns fill the gap, while PlayerMovement and PreyMovement free points as their
 * objects are caught or leave. Each new obstacle fades in from transparent over fadeInTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
    private List<Transform> availablePositions = new List<Transform>();
    private List<Transform> unavailablePositions = new List<Transform>();
    [SerializeField] private float fadeInTime;
    public GameObject[] obstacles;
    // Start is called before the first frame update
    void Start()
    {
        foreach(Transform t in transform)
        {
            availablePositions.Add(t);
        }   
        StartCoroutine(SpawnObstacle());
    }

    private void OnEnable()
    {
        PlayerMovement.SpawnObstacles += StartSpawnCoroutine;
        PlayerMovement.MakeSpawnLocationAvailable += MakeSpawnAvailable;
        PreyMovement.MakeSpawnLocationAvailable += MakeSpawnAvailable;
    }

    private void OnDisable()
    {
        PlayerMovement.SpawnObstacles -= StartSpawnCoroutine;
        PlayerMovement.MakeSpawnLocationAvailable -= MakeSpawnAvailable;
        PreyMovement.MakeSpawnLocationAvailable -= MakeSpawnAvailable;
    }

    private void StartSpawnCoroutine(int amount)
    {
        // Only the shortfall is spawned: with a target of 3 and 1 occupied point, two coroutines
        // start, and a target at or below the occupied count spawns nothing.
        var difference = amount - unavailablePositions.Count;
        for(int i = 0; i < difference; i++)
        {
            StartCoroutine(SpawnObstacle());
        }
    }

    private IEnumerator SpawnObstacle()
    {
        if (availablePositions.Count == 0)
        {
            yield break;
        }
        int position = UnityEngine.Random.Range(0, availablePositions.Count);
        GameObject obs =  Instantiate(obstacles[UnityEngine.Random.Range(0,obstacles.Length)], availablePositions[position].position, availablePositions[position].rotation);
        // Obstacles spawned right of x = 0 are mirrored by negating their x scale.
        if(obs.transform.position.x > 0)
        {
            Vector3 scale = obs.transform.localScale;
            obs.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
        }
        SpriteRenderer sprite = obs.GetComponent<SpriteRenderer>();
        obs.GetComponent<ObjectInfo>().spawnLocation = availablePositions[position];
        // The point moves to the occupied list before the first yield, so coroutines started back
        // to back in one loop each claim a different point.
        unavailablePositions.Add(availablePositions[position]);
        availablePositions.RemoveAt(position);

        Color fadedColor = sprite.color;
        Color cTransparent = sprite.color;
        cTransparent = new Color(cTransparent.r, cTransparent.g, cTransparent.b, 0);
        // Only alpha changes. With fadeInTime 2, at t = 0.5 the colour is a quarter of the way
        // from transparent to the prefab's colour. The line after the loop sets the exact colour.
        for(float t = 0.0f; t < fadeInTime; t += Time.deltaTime)
        {
            float normalizedTime = t / fadeInTime;
            sprite.color = Color.Lerp(cTransparent, fadedColor, normalizedTime);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        sprite.color = fadedColor;


    }

    private void MakeSpawnAvailable(Transform spawn)
    {
        // Points that are unknown or already free are ignored, so a repeated notice cannot add a
        // point twice.
        if (unavailablePositions.Contains(spawn))
        {
            availablePositions.Add(spawn);
            unavailablePositions.Remove(spawn);
        }
    }
}
