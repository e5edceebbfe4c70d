/*
 * A score bar: set a starting score, then add amounts at a position.
 */
using UnityEngine;

public interface ScoreBarInterface
{
    void initValue(int score);
    void addScore(int amount, Vector2 pos);
}
