using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static store for player progress, mirrored to PlayerPrefs. Values only reach the device when
/// Save runs.
/// </summary>
public class Data
{
    public static readonly int totalChar = 27;
    private static int coin;
    private static int score;
    private static bool[] charUnlocked;
    private static int selectedChar;
    private static bool premiumPurchased;
    private static System.DateTime nextLuckyChanceTime;

    /// <summary>
    /// Initializes a new player data.
    /// </summary>
    public static void New()
    {
        coin = 0;
        score = 0;
        // Sized totalChar + 1 because slot 0 is the "Random" pseudo-character. Ids 0 and 1 start
        // unlocked.
        charUnlocked = new bool[totalChar + 1];
        charUnlocked[0] = true;
        charUnlocked[1] = true;

        for (int i = 2; i <= totalChar; i++)
        {
            charUnlocked[i] = false;
        }

        selectedChar = 1;
        premiumPurchased = false;
        nextLuckyChanceTime = System.DateTime.Now;
        // Only this flag is written here; the other fields persist only once Save is called.
        SetBool("HasSaveData", true);
    }

    /// <summary>
    /// Saves the player data to device.
    /// </summary>
    public static void Save()
    {
        SetInt("Coin", coin);
        SetInt("Score", score);

        // One key per id, "CharUnlocked0" through "CharUnlocked27". Renaming the keys would drop
        // saved unlocks.
        for (int i = 0; i <= totalChar; i++)
        {
            SetBool("CharUnlocked" + i, charUnlocked[i]);
        }

        SetInt("SelectedChar", selectedChar);
        SetBool("PremiumPurchased", premiumPurchased);
        // Stored as the ToBinary long written as a string, so Load must parse it back with
        // Convert.ToInt64 and FromBinary.
        SetString("LastTime", nextLuckyChanceTime.ToBinary().ToString());
    }

    /// <summary>
    /// Loads the player data from device.
    /// </summary>
    public static void Load()
    {
        coin = GetInt("Coin");
        score = GetInt("Score");
        // Missing keys read as 0 or false, so characters without a stored key load as locked.
        charUnlocked = new bool[totalChar + 1];

        for (int i = 0; i <= totalChar; i++)
        {
            charUnlocked[i] = GetBool("CharUnlocked" + i);
        }

        selectedChar = GetInt("SelectedChar");
        premiumPurchased = GetBool("PremiumPurchased");
        nextLuckyChanceTime = System.DateTime.FromBinary(System.Convert.ToInt64(GetString("LastTime")));
    }

    /// <summary>
    /// Deletes all player data in the device.
    /// </summary>
    public static void Delete()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Checks if the player device having already player data.
    /// </summary>
    /// <returns></returns>
    public static bool HasSaveData()
    {
        return GetBool("HasSaveData");
    }

    /// <summary>
    /// Adds coins.
    /// </summary>
    /// <param name="value"></param>
    public static void AddCoin(int value)
    {
        coin += value;
        // Every coin change persists immediately. SpendCoin has no lower bound, so callers must
        // check the balance first.
        Save();
    }

    /// <summary>
    /// Deduct coins.
    /// </summary>
    /// <param name="value"></param>
    public static void SpendCoin(int value)
    {
        coin -= value;
        Save();
    }

    /// <summary>
    /// Gets the total coins.
    /// </summary>
    /// <returns></returns>
    public static int GetCoin()
    {
        return coin;
    }

    /// <summary>
    /// Submits the score of player.
    /// </summary>
    /// <param name="value"></param>
    public static void SubmitScore(int value)
    {
        score = value;
        Save();
    }

    /// <summary>
    /// Gets the best score of player.
    /// </summary>
    /// <returns></returns>
    public static int GetScore()
    {
        return score;
    }

    /// <summary>
    /// Selectes a character.
    /// </summary>
    /// <param name="charId"></param>
    public static void SelectChar(int charId)
    {
        // Not persisted until the next Save, for example the one triggered by a coin change.
        selectedChar = charId;
    }

    /// <summary>
    /// Gets the selected character.
    /// </summary>
    /// <returns></returns>
    public static int GetSelectedChar()
    {
        return selectedChar;
    }

    /// <summary>
    /// Selectes a random character based on unlocked characters.
    /// </summary>
    /// <returns></returns>
    public static int GetRandomChar()
    {
        List<int> unlockedCharIds = new List<int>();

        // Starts at 1 to skip the Random slot. This relies on at least one real character being
        // unlocked; New guarantees id 1.
        for (int i = 1; i <= totalChar; i++)
        {
            if (CharUnlocked(i))
            {
                unlockedCharIds.Add(i);
            }
        }

        // UnityEngine.Random.Range with ints excludes the maximum, so every list index can be
        // picked.
        return unlockedCharIds[Random.Range(0, unlockedCharIds.Count)];
    }

    /// <summary>
    /// Unlocks a character.
    /// </summary>
    /// <param name="charId"></param>
    public static void UnlockChar(int charId)
    {
        // Not persisted here; a later Save writes it.
        charUnlocked[charId] = true;
    }

    /// <summary>
    /// Checks if the character has been unlocked.
    /// </summary>
    /// <param name="charId"></param>
    /// <returns></returns>
    public static bool CharUnlocked(int charId)
    {
        return charUnlocked[charId];
    }

    /// <summary>
    /// Removes ads and unlocks all characters.
    /// </summary>
    public static void PurchasePremium()
    {
        premiumPurchased = true;
    }

    /// <summary>
    /// Checks if has purchased premium.
    /// </summary>
    /// <returns></returns>
    public static bool IsPremiumPurchased()
    {
        return premiumPurchased;
    }

    /// <summary>
    /// Resets the next lucky chance time to 1.5 hours from the current time.
    /// </summary>
    public static void ResetNextLuckyChanceTime()
    {
        nextLuckyChanceTime = System.DateTime.Now.AddHours(1.5);
    }

    /// <summary>
    /// Gets the next lucky chance time.
    /// </summary>
    /// <returns></returns>
    public static System.DateTime GetNextLuckyChanceTime()
    {
        return nextLuckyChanceTime;
    }

    /// <summary>
    /// Gets a boolean value from Player Prefs.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool GetBool(string key)
    {
        return ToBool(PlayerPrefs.GetInt(key));
    }

    /// <summary>
    /// Gets an integer value from Player Prefs.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    /// <summary>
    /// Gets a float value from Player Prefs.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    /// <summary>
    /// Gets a string value from Player Prefs.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    /// <summary>
    /// Assigns a boolean to Player Prefs.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, ToInt(value));
    }

    /// <summary>
    /// Assigns an integer to Player Prefs.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Assigns a float to Player Prefs.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    /// <summary>
    /// Assigns a string to Player Prefs.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Converts an integer to boolean.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static bool ToBool(int value)
    {
        return value != 0;
    }

    /// <summary>
    /// Converts a boolean to integer.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static int ToInt(bool value)
    {
        return value ? 1 : 0;
    }
}
