/*
 * Random helpers built on UnityEngine.Random, whose integer ranges include max.
 */
using UnityEngine;

public class RandomModule : MonoBehaviour
{
    public static int Range(int min, int max)
    {
        // Adding 1 turns Unity's exclusive int bound into an inclusive one, so Range(1, 3) yields
        // 1, 2 or 3.
        return UnityEngine.Random.Range(min, max + 1);
    }

    public static float Range(float min, float max)
    {
        // The float version of UnityEngine.Random.Range already includes max.
        return UnityEngine.Random.Range(min, max);
    }

    public static int Percentage()
    {
        return Range(1, 100);
    }

    public static bool SuccessionRate(int percentage)
    {
        // SuccessionRate(30) is true for rolls 1 through 30, which is 30 of the 100 outcomes.
        return Percentage() <= percentage;
    }

    public static bool Boolean()
    {
        return UnityEngine.Random.Range(0, 2) <= 0;
    }

    public static int Direction()
    {
        return Boolean() ? -1 : 1;
    }
}
