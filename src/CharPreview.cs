/*
 * Shows one character slot in a selection screen. Set stores the character index and writes its
 * name, then SetStatus picks the unlocked or locked sprite, background frame and label from Data;
 * Select switches the slot to its Selected label. The later of SetStatus and Select decides which
 * label is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharPreview : MonoBehaviour
{
    private int id;
    public Sprite[] sprites;
    public Sprite[] lockedSprites;

    /// <summary>
    /// Indexed by character id: 28 entries, 0 to 27, matching the totalChar + 1 unlock flags in
    /// Data. Entry 0 is the Random choice.
    /// </summary>
    public static readonly string[] names = new string[] {"Random", "John", "Afro", "Brady", "Bruce Bat", 
        "Mighty Knight", "Swimmer", "Pirate", "Gunner", "Chororo",
        "Titan Slayer", "Sinoc", "Plumberman", "Colonel", "Chill", 
        "Soldier", "Masamune", "Cowboy", "Redpool", "Angel Wings",
        "Rokkuhato", "Hitokiri", "King Bob", "Orlando", "MJ", 
        "Yellow Flash", "Ryou", "Leon"};
    /// <summary>
    /// Same indexing as names. Entries 0 and 25 to 27 cost 0, 1 to 6 cost 650, 7 to 14 cost 1500
    /// and 15 to 24 cost 3500.
    /// </summary>
    public static readonly int[] cost = new int[] {0, 650, 650, 650, 650, 650, 650, 
        1500, 1500, 1500, 1500, 1500, 1500, 1500, 1500, 3500, 3500, 3500, 3500, 
        3500, 3500, 3500, 3500, 3500, 3500, 0, 0, 0};

    /// <summary>
    /// Must run before SetStatus, which reads id to index names, sprites and the unlock flags.
    /// </summary>
    public void Set(int id)
    {
        this.id = id;
        transform.FindChild("TextName").GetComponent<Text>().text = names[id];
        SetStatus();
    }

    public void Select()
    {
        transform.FindChild("TextSelected").gameObject.SetActive(true);
        transform.FindChild("TextLocked").gameObject.SetActive(false);
        transform.FindChild("TextUnlocked").gameObject.SetActive(false);
    }

    public void SetStatus()
    {
        transform.FindChild("TextSelected").gameObject.SetActive(false);

        if (Data.CharUnlocked(id))
        {
            // MultiSprite frame 1 is used for unlocked slots and frame 0 for locked ones.
            GetComponent<MultiSprite>().SetSprite(1);
            transform.FindChild("Char").GetComponent<Image>().sprite = sprites[id];
            transform.FindChild("TextLocked").gameObject.SetActive(false);
            transform.FindChild("TextUnlocked").gameObject.SetActive(true);
        }
        else
        {
            GetComponent<MultiSprite>().SetSprite(0);
            transform.FindChild("Char").GetComponent<Image>().sprite = lockedSprites[id];
            transform.FindChild("TextLocked").gameObject.SetActive(true);
            transform.FindChild("TextUnlocked").gameObject.SetActive(false);
        }
    }

    public int GetId()
    {
        return id;
    }
}
