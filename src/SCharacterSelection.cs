/*
 * Keeps the player's gender, the loved one's gender and the player's appearance across scene
 * loads, and applies them to the character manager held by Singleton.Instance. Awake registers the
 * first instance and destroys later copies, so only the registered one reapplies meshes in Start
 * and after each level load. The setters store a value and raise OnGenderChanged. SetGender and
 * TogglePlayerAppearence show one of the manager's three bodies, ChangeMaterial swaps and can
 * restore the first material slot, and SetShaderSilhouetteColor tints the '_ColorBehind' shader
 * color.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SCharacterSelection : MonoBehaviour
{
    [SerializeField] GameObject male_go;
    [SerializeField] GameObject female_go;
    [SerializeField] GameObject nonbinary_go;

    public enum GENDER
    {
        MALE,
        FEMALE,
        NONBINARY
    }

    [SerializeField] GENDER player_gender;
    [SerializeField] GENDER loved_one_gender;
    [SerializeField] GENDER player_appearence;

    /// <summary>
    /// True only on the instance that won registration in Awake, so duplicates never touch meshes
    /// in Start or OnLevelWasLoaded.
    /// </summary>
    bool can_change_gender = false;
    /// <summary>
    /// Slot-0 material replaced by the latest non-restore ChangeMaterial call; null until then, and
    /// a restore while null changes nothing.
    /// </summary>
    Material original_lover_mat;

    UnityEvent on_gender_changed = new UnityEvent();

    public GENDER PlayerGender { get { return player_gender; } }
    public GENDER LoverGender { get { return loved_one_gender; } }
    public GENDER PlayerAppearence { get { return player_appearence; } }

    public UnityEvent OnGenderChanged { get { return on_gender_changed; } }

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        
        if (Singleton.Instance.CharacterSelection == null)
        {
            Singleton.Instance.CharacterSelection = this;
            can_change_gender = true;
        }
        else
        {
            Destroy(this.gameObject);
        }
        
    }

    void Start()
    {
        // SetMeshes reads CharacterManager, which this check does not cover, so that must also be
        // registered by now or SetGender fails on a null manager.
        if (Singleton.Instance.CharacterController != null && can_change_gender)
        {
            Singleton.Instance.CharacterSelection.SetMeshes();
        }
        
    }

    public void Update()
    {
        
    }

    /// <summary>
    /// Enables exactly one body and disables the other two; e.g. NONBINARY turns MaleGO and
    /// FemaleGO off and NonbinaryGo on.
    /// </summary>
    public void SetGender( SCharacterManager _charactermanager, GENDER _gender)
    {
        switch (_gender)
        {
            case GENDER.MALE:
                _charactermanager.FemaleGO.SetActive(false);
                _charactermanager.NonbinaryGo.SetActive(false);
                _charactermanager.MaleGO.SetActive(true);
                break;
            case GENDER.FEMALE:
                _charactermanager.NonbinaryGo.SetActive(false);
                _charactermanager.MaleGO.SetActive(false);
                _charactermanager.FemaleGO.SetActive(true);
                break;
            case GENDER.NONBINARY:
                _charactermanager.MaleGO.SetActive(false);
                _charactermanager.FemaleGO.SetActive(false);
                _charactermanager.NonbinaryGo.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// With _original_mat false, loads the variant material from Resources into slot 0 of each
    /// active skinned renderer of the _gender body; with true, puts the remembered material back.
    /// _gender picks the body in both cases, so a restore needs the gender used for the change.
    /// </summary>
    public void ChangeMaterial(SCharacterManager _charactermanager, GENDER _gender, bool _original_mat = false)
    {
        Material mat = null;

        if (_original_mat)
        {
            mat = original_lover_mat;
        }
        else
        {
            switch (_gender)
            {
                case GENDER.MALE:
                    mat = Resources.Load<Material>("CharacterMaterials/character_male_variant_01");
                    break;
                case GENDER.FEMALE:
                    mat = Resources.Load<Material>("CharacterMaterials/character_female_variant_01");
                    break;
                case GENDER.NONBINARY:
                    mat = Resources.Load<Material>("CharacterMaterials/character_nonbinary_variant_01");
                    break;
            }
        }

        // A failed Resources.Load or an unset original material gives null, and no renderer is
        // touched.
        if (mat != null)
        {
            SkinnedMeshRenderer[] smrs;

            switch (_gender)
            {
                case GENDER.MALE:
                    smrs = _charactermanager.MaleGO.GetComponentsInChildren<SkinnedMeshRenderer>();
                    break;
                case GENDER.FEMALE:
                    smrs = _charactermanager.FemaleGO.GetComponentsInChildren<SkinnedMeshRenderer>();
                    break;
                case GENDER.NONBINARY:
                    smrs = _charactermanager.NonbinaryGo.GetComponentsInChildren<SkinnedMeshRenderer>();
                    break;
                default:
                    smrs = _charactermanager.MaleGO.GetComponentsInChildren<SkinnedMeshRenderer>();
                    break;
            }

            for (int i = 0; i < smrs.Length; i++)
            {
                Material[] tmpmats = smrs[i].materials;

                if (!_original_mat)
                {
                    // Overwritten per renderer, so it ends as the last renderer's material; a
                    // second change without a restore records the previously loaded variant.
                    original_lover_mat = tmpmats[0];
                }

                tmpmats[0] = mat;
                // The edited array must be assigned back for the swap to reach the renderer.
                smrs[i].materials = tmpmats;
            }
        }
    }

    /// <summary>
    /// Includes renderers on inactive bodies. _normal true gives dark gray (32,32,32), false light
    /// gray (234,234,234); the backpack is the first child renderer tagged Backpack.
    /// </summary>
    public void SetShaderSilhouetteColor(SCharacterManager _charmanager, bool _normal)
    {
        SkinnedMeshRenderer[] smrsmale = _charmanager.MaleGO.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        SkinnedMeshRenderer[] smrsfemale = _charmanager.FemaleGO.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        SkinnedMeshRenderer[] smrsnonbinary = _charmanager.NonbinaryGo.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        SkinnedMeshRenderer smrbackpack = null;

        SkinnedMeshRenderer[] smrs = _charmanager.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        for (int i = 0; i < smrs.Length; i++)
        {
            if(smrs[i].CompareTag("Backpack"))
            {
                smrbackpack = smrs[i];
                break;
            }
        }
        
        Color color = new Color32(32, 32, 32, 255);

        if(_normal)
        {
            color = new Color32(32, 32, 32, 255);
        }
        else
        {
            color = new Color32(234, 234, 234, 255);
        }

        for (int i = 0; i < smrsmale.Length; i++)
        {
            smrsmale[i].materials[0].SetColor("_ColorBehind", color);
        }

        for (int i = 0; i < smrsfemale.Length; i++)
        {
            smrsfemale[i].materials[0].SetColor("_ColorBehind", color);
        }

        for (int i = 0; i < smrsnonbinary.Length; i++)
        {
            smrsnonbinary[i].materials[0].SetColor("_ColorBehind", color);
        }

        if(smrbackpack != null)
        {
            smrbackpack.materials[0].SetColor("_ColorBehind", color);
        }
    }

    public void SetSailorGender(GENDER _g)
    {
        player_gender = _g;

        if (OnGenderChanged != null)
        {
            OnGenderChanged.Invoke();
        }
    }

    public void SetLoveGender(GENDER _g, bool _ignore_event = false)
    {
        loved_one_gender = _g;

        if (OnGenderChanged != null && !_ignore_event)
        {
            OnGenderChanged.Invoke();
        }
    }

    /// <summary>
    /// Only records the appearance and notifies; the visible body changes on the next SetMeshes
    /// call.
    /// </summary>
    public void SetAppearence(GENDER _g)
    {
        player_appearence = _g;

        if (OnGenderChanged != null)
        {
            OnGenderChanged.Invoke();
        }
    }

    public void SetMeshes()
    {
        SetGender(Singleton.Instance.CharacterManager, PlayerAppearence);
    }

    /// <summary>
    /// Unity calls this after a scene loads, so the stored appearance reaches that scene's
    /// character manager.
    /// </summary>
    void OnLevelWasLoaded(int _i)
    {
        if(Singleton.Instance.CharacterController != null && can_change_gender)
        {
            Singleton.Instance.CharacterSelection.SetMeshes();
        }
    }

    /// <summary>
    /// Copies the manager's body references, using the male body as non-binary when the manager has
    /// none.
    /// </summary>
    void LookForMeshes()
    {
        if(Singleton.Instance.CharacterManager != null)
        {
            Debug.Log("LookingForMeshes");

            male_go = Singleton.Instance.CharacterManager.MaleGO;
            female_go = Singleton.Instance.CharacterManager.FemaleGO;
            nonbinary_go = Singleton.Instance.CharacterManager.NonbinaryGo;

            if (nonbinary_go == null)
                nonbinary_go = male_go;
        }
    }

    /// <summary>
    /// Cycles MALE, FEMALE, NONBINARY, MALE and shows the new body at once; unlike SetAppearence it
    /// raises no OnGenderChanged.
    /// </summary>
    public void TogglePlayerAppearence()
    {
        switch(player_appearence)
        {
            case GENDER.MALE:
                player_appearence = GENDER.FEMALE;
                break;
            case GENDER.FEMALE:
                player_appearence = GENDER.NONBINARY;
                break;
            case GENDER.NONBINARY:
                player_appearence = GENDER.MALE;
                break;
        }

        SetGender(Singleton.Instance.CharacterManager, player_appearence);
    }
}
