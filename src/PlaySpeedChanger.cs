/*
 * Sets Unity's global time scale, which scales the game's speed.
 */
using UnityEngine;

public static class PlaySpeedChanger
{
    public static void Set(float inRate)
    {
        Time.timeScale = inRate;
    }
}
