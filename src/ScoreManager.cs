/*
 * Keeps the running score total, adds each AddPoints amount and broadcasts the new total, so
 * adding 100 then -50 broadcasts 100 and then 50.
 */
using System;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    private int score;
    public static event Action<int> NewScore;

    private void OnEnable()
    {
        PlayerMovement.AddPoints += AddScore;
    }

    private void OnDisable()
    {
        PlayerMovement.AddPoints -= AddScore;
    }

    private void AddScore(int amount)
    {
        score += amount;
        NewScore?.Invoke(score);
    }

}
