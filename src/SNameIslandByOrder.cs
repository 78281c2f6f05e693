/*
 * Holds two values assigned by other code: the island's index in the archipelago and the name used
 * for its sound.
 */
using UnityEngine;

public class SNameIslandByOrder : MonoBehaviour {

    private int index_in_archipelago;

    private string name_for_sound;

    public int IndexInArchipelago {
        get { return index_in_archipelago; }
        set { index_in_archipelago = value; }
    }

    public string NameForSound {
        get { return name_for_sound; }
        set { name_for_sound = value; }
    }
}
