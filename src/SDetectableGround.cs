/*
 * Tells the Wwise sound engine which ground material the player character stands on, and flags the
 * step detector while the character is on a puddle. OnEnterGround sets the SGroundMaterial switch
 * on the character's GameObject, and OnExitGround only clears the water flag.
 */
using UnityEngine;

public class SDetectableGround : MonoBehaviour
{
    public SGroundTypeDetector.GROUND_TYPES ground_type;
    private SCharacterController CharacterController;

    private void Start()
    {
        // The character is cached here, so Start must have run before OnEnterGround is called.
        CharacterController = Singleton.Instance.CharacterController;
    }

    public void OnEnterGround()
    {
        switch (ground_type)
        {
            // NONE uses the same grass value as GRASS.
            case SGroundTypeDetector.GROUND_TYPES.NONE:
                AkSoundEngine.SetSwitch("SGroundMaterial", "grass", CharacterController.gameObject);
                break;
            case SGroundTypeDetector.GROUND_TYPES.WOOD:
                AkSoundEngine.SetSwitch("SGroundMaterial", "wood", CharacterController.gameObject);
                break;
            case SGroundTypeDetector.GROUND_TYPES.STONE:
                AkSoundEngine.SetSwitch("SGroundMaterial", "stone", CharacterController.gameObject);
                break;
            case SGroundTypeDetector.GROUND_TYPES.GRASS:
                AkSoundEngine.SetSwitch("SGroundMaterial", "grass", CharacterController.gameObject);
                break;
            case SGroundTypeDetector.GROUND_TYPES.PUDDLE:
                AkSoundEngine.SetSwitch("SGroundMaterial", "puddle", CharacterController.gameObject);
                Singleton.Instance.StepDetector.OnWater = true;
                break;
        }
    }
    /// <summary>
    /// Leaving non-puddle ground changes nothing, so the switch keeps its value until another
    /// ground is entered.
    /// </summary>
    public void OnExitGround()
    {
        switch (ground_type)
        {
            case SGroundTypeDetector.GROUND_TYPES.NONE:
                break;
            case SGroundTypeDetector.GROUND_TYPES.WOOD:
                break;
            case SGroundTypeDetector.GROUND_TYPES.STONE:
                break;
            case SGroundTypeDetector.GROUND_TYPES.GRASS:
                break;
            case SGroundTypeDetector.GROUND_TYPES.PUDDLE:
                Singleton.Instance.StepDetector.OnWater = false;
                break;
        }
    }
}
