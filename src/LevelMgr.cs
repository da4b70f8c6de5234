/*
 * Holds the level, the stage progress, the score and the best score in memory. Init reloads the
 * level and the best score from PlayerPrefs, defaulting to 1 and 0, and zeroes progress and score.
 * AddScore saves the best score as soon as the score passes it, and IncLevel saves each new level.
 * An equal score saves nothing.
 */
using UnityEngine;

/// <summary>
/// The level and the best score are saved; the stage progress and the score belong to one game.
/// </summary>
public class LevelMgr : MonoBehaviour
{
    private int _level;
    private int _progress;
    private int _score;
    private int _bestScore;

    public void Init()
    {
        _level = PlayerPrefs.GetInt("level", 1);
        _bestScore = PlayerPrefs.GetInt("bestScore", 0);
        _progress = 0;
        _score = 0;
    }

    public void IncProgress()
    {
        _progress++;
    }

    public void AddScore(int toAdd)
    {
        _score += toAdd;
        if (_score > _bestScore)
        {
            _bestScore = _score;
            PlayerPrefs.SetInt("bestScore", _bestScore);
        }
    }

    public void IncLevel()
    {
        _level++;
        PlayerPrefs.SetInt("level", _level);
    }

    public int GetLevel()
    {
        return _level;
    }

    public int GetProgress()
    {
        return _progress;
    }

    public int GetScore()
    {
        return _score;
    }

    public int GetBestScore()
    {
        return _bestScore;
    }
}
