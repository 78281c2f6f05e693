/*
 * Spawns ghosts. It instantiates a gender-specific prefab from Resources, and if the player's
 * appearance equals the lover gender it puts a shade material into the "Character" renderers. It
 * then makes sure the object has an SGhostCharacter, hands that component the replaced material,
 * places the ghost, and records it as LastGhostCreated. Awake registers the generator on the
 * singleton.
 */
using UnityEngine;

public class SGhostGenerator : MonoBehaviour
{
    public SGhostCharacter LastGhostCreated { get; set; }

    private void Awake()
    {
        Singleton.Instance.GhostGenerator = this;
        Debug.Log(transform.name);
    }

    public SGhostCharacter GenerateGhost(SGhostCharacter.GENDER _gender, Vector3 _position)
    {
        Material original_mat = null;
        GameObject new_ghost = new GameObject();

        switch (_gender)
        {
            case SGhostCharacter.GENDER.MALE:
                // Resources.Load looks up this path under a Resources folder. The result is cast
                // to GameObject before it is instantiated.
                new_ghost = Instantiate((GameObject)Resources.Load("GhostModels/male_prefab"));
                new_ghost.name = "Male";
                break;
            case SGhostCharacter.GENDER.FEMALE:
                new_ghost = Instantiate((GameObject)Resources.Load("GhostModels/female_prefab"));
                new_ghost.name = "Female";
                break;
            case SGhostCharacter.GENDER.NONBINARY:
                new_ghost = Instantiate((GameObject)Resources.Load("GhostModels/nonbinary_prefab"));
                new_ghost.name = "Nonbinary";
                break;
        }

        // The match test uses the player's selection, but the material is chosen by _gender.
        // Example: with the player's appearance and the lover both MALE, a FEMALE ghost gets
        // character_female_shade_02.
        if (Singleton.Instance.CharacterSelection.PlayerAppearence == Singleton.Instance.CharacterSelection.LoverGender)
        {
            Material new_mat = null;

            switch (_gender)
            {
                case SGhostCharacter.GENDER.MALE:
                    new_mat = Resources.Load<Material>("GhostModels/Materials/character_male_shade_02");

                    break;
                case SGhostCharacter.GENDER.FEMALE:
                    new_mat = Resources.Load<Material>("GhostModels/Materials/character_female_shade_02");

                    break;
                case SGhostCharacter.GENDER.NONBINARY:
                    new_mat = Resources.Load<Material>("GhostModels/Materials/character_nonbinary_shade_02");

                    break;
            }

            if (new_mat != null)
            {
                SkinnedMeshRenderer[] all_skinned = new_ghost.GetComponentsInChildren<SkinnedMeshRenderer>();

                for (int i = 0; i < all_skinned.Length; i++)
                {
                    if (all_skinned[i].name.Equals("Character"))
                    {
                        // The materials array is a copy, so it is edited and then assigned back.
                        Material[] new_materials = all_skinned[i].materials;

                        original_mat = new_materials[0];
                        new_materials[0] = new_mat;
                        all_skinned[i].materials = new_materials;
                    }
                }
            }
        }

        SGhostCharacter ghost;

        // Prefabs without an SGhostCharacter get one added here, so the return value is never
        // missing the component.
        if (new_ghost.GetComponent<SGhostCharacter>() == null)
        {
            ghost = new_ghost.AddComponent<SGhostCharacter>();
        }
        else
        {
            ghost = new_ghost.GetComponent<SGhostCharacter>();
        }

        // Stays null when no swap happened, so a later ChangeMaterial call on the ghost restores
        // nothing.
        ghost.OriginalMat = original_mat;

        // The ghost sits at the prefab's own position until this line moves it.
        ghost.transform.position = _position;

        LastGhostCreated = ghost;

        return ghost;
    }
}
