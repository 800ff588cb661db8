/*
 * Singleton that holds the score and whether the last answer was correct. Instance creates a new
 * Score Keeper object when none exists, and Awake makes the most recently woken instance current.
 */
using UnityEngine;

public class ScoreKeeper : MonoBehaviour
{
    private static ScoreKeeper _instance;

    public static ScoreKeeper Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("Score Keeper");
                _instance = go.AddComponent<ScoreKeeper>();
            }
            return _instance;
        }
    }

    public int Score { get; set; }
    public bool IsCorrect { get; set; }

    void Awake()
    {
        _instance = this;
    }

    public void ResetScore() {
        Score = 0;
    }
}
