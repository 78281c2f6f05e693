/*
 * Shows one of three statue models chosen by gender: the lover's gender for a LOVER statue,
 * otherwise the player's appearance. SetStatue hides all three and activates the match. It reruns
 * when all islands load and when genders change. If a save is being loaded, it also reruns after
 * loading ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class SStatueModelChoicesBased : MonoBehaviour {

    [SerializeField]
    private CHARACTER_ROLE statue_role;

    GameObject go_to_show;

    [SerializeField]
    private GameObject statue_male;
    [SerializeField]
    private GameObject statue_female;
    [SerializeField]
    private GameObject statue_non_binary;

    /// <summary>
    /// Filled in Start; SetStatue's lookup throws KeyNotFoundException for any gender value other
    /// than these three.
    /// </summary>
    Dictionary<SCharacterSelection.GENDER, GameObject> dic_genders_gameobjects = new Dictionary<SCharacterSelection.GENDER, GameObject>();


    void Start() {

        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(SetStatue, 10); 

        dic_genders_gameobjects.Add(SCharacterSelection.GENDER.MALE, statue_male);
        dic_genders_gameobjects.Add(SCharacterSelection.GENDER.FEMALE, statue_female);
        dic_genders_gameobjects.Add(SCharacterSelection.GENDER.NONBINARY, statue_non_binary);

        Singleton.Instance.CharacterSelection.OnGenderChanged.AddListener(GendersChanged);

        SetStatue();

        if (Singleton.Instance.HasToLoad)
        {
            Singleton.Instance.SaveManager.OnLoadFinished.AddListener(RefreshStatues);
        }
    }

    void GendersChanged()
    {
        SetStatue();
    }

    public void RefreshStatues()
    {
        SetStatue();
    }

    void SetStatue() {

        foreach (var key_value in dic_genders_gameobjects) {
            // Null entries are skipped, so a missing model leaves that gender with no statue
            // shown.
            if (key_value.Value != null) { key_value.Value.SetActive(false); }
        }

		if (statue_role==CHARACTER_ROLE.LOVER) {
			go_to_show = dic_genders_gameobjects[Singleton.Instance.CharacterSelection.LoverGender];	
		} else {
			go_to_show = dic_genders_gameobjects[Singleton.Instance.CharacterSelection.PlayerAppearence];	
		}
        
        if (go_to_show != null){ go_to_show.SetActive(true); }
    }
}
