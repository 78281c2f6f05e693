using UnityEngine;

/// <summary>
/// Companion boat that copies the player's sail state and sail angle and is placed at the player's
/// mirrored position.
/// </summary>
public class SBoatLover : MonoBehaviour
{
    private float speed;
    private Transform player_boat;

    //The lover follows the exact same position of the player moved to mirror
    //The lover logic will be very close to user sail controller
    private GameObject lover_sail_go;
    private GameObject player_sail_go;
    private SSailWindBehaviour lover_sail_logic;
    private SSailWindBehaviour player_sail_logic;

	[SerializeField] private GameObject male;
	[SerializeField] private GameObject female;
	[SerializeField] private GameObject nonbinary;
    [SerializeField] private GameObject back_pack;

    //Adding text to solo go
    [SerializeField]private GameObject boat_name_solo;
    [SerializeField]private GameObject boat_name_text;

    private float angle;

    private Vector3 mirror_pos;

    // Use this for initialization
    void Start()
    {
        // The player boat and sail must exist when Start runs; this object also needs an
        // SSailWindBehaviour in its children.
        player_boat = Singleton.Instance.BoatManager.GetBoatNavigation().BoatMesh.transform;
        player_sail_go = Singleton.Instance.BoatManager.GetBoatNavigation().GetSail;
        lover_sail_logic = GetComponentInChildren<SSailWindBehaviour>();
        player_sail_logic = player_sail_go.GetComponentInChildren<SSailWindBehaviour>();

        lover_sail_go = lover_sail_logic.gameObject;

		// All character meshes start hidden; SetLoverMesh shows the chosen one later.
		male.SetActive (false);
		female.SetActive (false);
		nonbinary.SetActive (false);
        back_pack.SetActive(false);

        //If the boat does not have name then show Solo: and make text invisible.
        string boat_name = Singleton.Instance.BoatManager.boat_name_textMesh.text;
        if (boat_name == string.Empty || string.IsNullOrEmpty(boat_name))
        {
            if(boat_name_solo != null)
                boat_name_solo.SetActive(true);
            boat_name_text.SetActive(false);
        }
        else
        {
            if (boat_name_solo != null)
                boat_name_solo.SetActive(false);
            boat_name_text.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

        //The configuration of the lover follows the mirrored configuration of player mirroring in the z axis

      //If not same state


        if (player_sail_logic.sail_state != lover_sail_logic.sail_state)
        {
            lover_sail_logic.ChangeSailState(player_sail_logic.sail_state);
        }

        /* LOGIC LOVER SAIL */

        lover_sail_go.transform.localEulerAngles = player_sail_go.transform.localEulerAngles;

        /* LOGIC LOVER BOAT */

        mirror_pos = Singleton.Instance.MirrorManager.TransformPointToMirroredPoint(player_boat.position);
        // Only the horizontal position is mirrored; the height copies the player so both boats
        // ride the same water.
        mirror_pos.y = player_boat.position.y;
        transform.position = mirror_pos;

        // The heading is reflected across the same axis as the position, so a player turning one way
        // gives a companion turning the other way.
        Vector3 mirrored_forward = Singleton.Instance.MirrorManager.TransformDirectionToMirroredDirection(player_boat.position, player_boat.position + player_boat.forward);
        mirrored_forward.y = 0f;
        transform.rotation = Quaternion.LookRotation(mirrored_forward, Vector3.up);

    }

	public void SetLoverMesh()
	{

		switch (Singleton.Instance.CharacterSelection.LoverGender) {

		case SCharacterSelection.GENDER.MALE:
			female.SetActive (false);
			nonbinary.SetActive (false);
			male.SetActive (true);
			break;

		case SCharacterSelection.GENDER.FEMALE:
			male.SetActive (false);
			nonbinary.SetActive (false);
			female.SetActive (true);
			break;
		case SCharacterSelection.GENDER.NONBINARY:
			male.SetActive (false);
			female.SetActive (false);
			nonbinary.SetActive (true);
			break;
		}
        // The backpack shows for every gender, and materials are checked after the mesh is chosen.
        back_pack.SetActive(true);
		CheckCharacterMatForBoat ();
	}

    public void CheckCharacterMatForBoat()
    {
		// The material is swapped only when the player's look matches the companion's gender, so
		// the two characters of the same gender get different materials.
		if (Singleton.Instance.CharacterSelection.PlayerAppearence == Singleton.Instance.CharacterSelection.LoverGender)
        {
            Material new_mat = null;
			switch (Singleton.Instance.CharacterSelection.LoverGender) {
			case SCharacterSelection.GENDER.MALE:
				new_mat = Resources.Load<Material>("CharacterMaterials/character_male_noshade_variant_01");
				break;
			case SCharacterSelection.GENDER.FEMALE:
				new_mat = Resources.Load<Material>("CharacterMaterials/character_female_noshade_variant_01");
				break;
			case SCharacterSelection.GENDER.NONBINARY:
				new_mat = Resources.Load<Material>("CharacterMaterials/character_nonbinary_noshade_variant_01");
				break;
			}
          


            // If the Resources load finds nothing, the renderers keep their current materials.
            if (new_mat != null)
            {
                SkinnedMeshRenderer[] team_to_change = null;

				switch (Singleton.Instance.CharacterSelection.LoverGender) {
				case SCharacterSelection.GENDER.MALE:
                    team_to_change = male.GetComponentsInChildren<SkinnedMeshRenderer>();
                    break;
				case SCharacterSelection.GENDER.FEMALE:
                    team_to_change = female.GetComponentsInChildren<SkinnedMeshRenderer>();
                    break;
				case SCharacterSelection.GENDER.NONBINARY:
                    team_to_change = nonbinary.GetComponentsInChildren<SkinnedMeshRenderer>();
                    break;
				}

                for (int i = 0; i < team_to_change.Length; i++)
                {
                    // Renderer.materials returns a copy of the array, so the slot-0 change must be
                    // written back to the renderer to apply.
                    Material[] tmm = team_to_change[i].materials;
                    tmm[0] = new_mat;
                    team_to_change[i].materials = tmm;
                }
            }

        }
    }
}
