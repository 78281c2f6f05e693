/*
 * Controls one module of the inquisition: a module object lowered by a given amount with an eased
 * motion. When this module is focused, it blocks the player, plays break particles, sets a music
 * state, hides the chains and totem, and flashes into running water. The totem platform, bridge
 * and water cube are clamped at set heights and detached, so they stay while the module keeps
 * sinking. At the end, the player is unparented, the platforms are reattached, and the game
 * autosaves. ResetModule restores the start positions, and ForceComplete applies one step's end
 * state at once for loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SInquisitionModule : MonoBehaviour
{
    #region Serialized Attributes
    /// <summary>
    /// Seconds the eased lowering takes once the waits before it are over.
    /// </summary>
    [SerializeField]
    private float module_movement_duration = 5;

    /// <summary>
    /// Total delay before lowering begins: 0.5 + (flash_delay - 0.5) + (this - flash_delay) adds up
    /// to this value, 1 s by default.
    /// </summary>
    [SerializeField]
    private float break_particles_duration = 1f;

    /// <summary>
    /// A final module has no totem or bridge positions to store or reset.
    /// </summary>
    [SerializeField]
    private bool is_final_module = false;

    [SerializeField]
    private GameObject chains_go = default;

    [SerializeField]
    private GameObject totem_platform = default;

    [SerializeField]
    private GameObject totem_go = default;

    [SerializeField]
    private GameObject bridge_platform = default;

    [SerializeField]
    private GameObject module_go = default;

    [SerializeField]
    private GameObject water_particles_go = default;

    [SerializeField]
    private GameObject cube_to_hide_water_particles = default;

    [SerializeField]
    private GameObject petals_particles = default;
    #endregion

    #region Private Attributes
    /// <summary>
    /// Captured in Start and written back by ResetModule.
    /// </summary>
    private Vector3 initial_module_pos;
    private Vector3 initial_totem_platform_pos;
    private Vector3 initial_bridge_platform_pos;
    /// <summary>
    /// Set at the start of each MovePlatform or ForceComplete. ActivateWater and
    /// StuffToDoWhenItsWhite act only when it is true.
    /// </summary>
    private bool focused = false;
    private IEnumerator move_platform_routine = null;

    /// <summary>
    /// Once set, the lowering loop stops clamping that object. ResetModule clears the totem and
    /// bridge flags.
    /// </summary>
    private bool totem_detached = false;
    private bool bridge_detached = false;
    private bool cube_detached = false;

    /// <summary>
    /// Used both as the flash's first argument and in the wait before the flash.
    /// </summary>
    private float flash_delay = 0.75f;
    #endregion

    #region Unity Callbacks
    // Start is called before the first frame update
    void Start()
    {
        initial_module_pos = module_go.transform.position;

        if (is_final_module == false)
        {
            initial_totem_platform_pos = totem_platform.transform.position;
            initial_bridge_platform_pos = bridge_platform.transform.position;
        }
        
    }

    #endregion

    public GameObject Module
    {
        get
        {
            return module_go;
        }
    }

    void Update()
    {
    }

    public void DetachTotem()
    {
        totem_detached = true;
        // Unparenting leaves the platform in place while the module keeps moving down.
        totem_platform.transform.SetParent(null);
    }

    public void DetachBridge()
    {
        bridge_detached = true;
        bridge_platform.transform.SetParent(null);
    }

    public void DetachCube()
    {
        cube_detached = true;
        cube_to_hide_water_particles.transform.SetParent(null);
    }

    private void AttachBridgeAndTotemPlatform()
    {
        // Restores the nesting of bridge under totem platform under module, so the next lowering
        // carries them along again.
        totem_platform.transform.SetParent(module_go.transform);
        bridge_platform.transform.SetParent(totem_platform.transform);
    }


    /// <summary>
    /// True parents the player and camera to the totem platform so they ride with it. False returns
    /// both under the CharacterManager.
    /// </summary>
    public void AttachPlayerToTotemPlatform(bool _b)
    {
        if (_b)
        {
            Singleton.Instance.CharacterController.transform.SetParent(totem_platform.transform);
            Singleton.Instance.CameraController.transform.SetParent(totem_platform.transform);
        }
        else
        {
            Singleton.Instance.CharacterController.transform.SetParent(Singleton.Instance.CharacterManager.transform);
            Singleton.Instance.CameraController.transform.SetParent(Singleton.Instance.CharacterManager.transform);
        }
    }

    #region Public Methods
    /// <summary>
    /// Only the focused module takes the player along. Any earlier movement coroutine is stopped
    /// first, so a new one starts from the module's current position.
    /// </summary>
    public void DoModuleMovement(bool _current_focused_module,float _move_amount)
    {
        if (_current_focused_module == true)
        {
            AttachPlayerToTotemPlatform(true);
        }        

        if (move_platform_routine != null)
        {
            StopCoroutine(move_platform_routine);
        }

        move_platform_routine = MovePlatform(_current_focused_module, _move_amount);
        StartCoroutine(move_platform_routine);
    }

    /// <summary>
    /// Run as the flash callback, so the water starts through the flash.
    /// </summary>
    private void ActivateWater()
    {
        if (focused)
        {
            if (water_particles_go != null)
            {
                water_particles_go.SetActive(true);
            }

            if (petals_particles != null)
            {
                petals_particles.SetActive(false);
            }
            AkSoundEngine.PostEvent("EWaterFlow", water_particles_go);

            AkSoundEngine.PostEvent("EPlatformEmerge", bridge_platform);
            
        }
        
    }

    /// <summary>
    /// Hides the chains and every MeshRenderer under the totem, and disables STotemLook if one is
    /// present. It does this only when the module is focused.
    /// </summary>
    private void StuffToDoWhenItsWhite()
    {
        if (focused)
        {
            chains_go.GetComponent<MeshRenderer>().enabled = false;

            if(totem_go.GetComponentInChildren<STotemLook>() != null)
            {
                totem_go.GetComponentInChildren<STotemLook>().enabled = false;
            }

            foreach (MeshRenderer item in totem_go.GetComponentsInChildren<MeshRenderer>())
            {
                item.enabled = false;
            }
        }
    }

    #endregion

    #region Routines

    private IEnumerator MovePlatform(bool _totem_platform_must_stay, float _move_amount)
    {
        focused = _totem_platform_must_stay;
        if (_totem_platform_must_stay)
        {
            focused = true;

            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);

            SObjectParticleSingle _particle = chains_go.GetComponentInChildren<SObjectParticleSingle>();
            SObjectParticleSingle _particle2 = totem_platform.GetComponentInChildren<SObjectParticleSingle>();

            _particle.PlayParticle(true, false, false, false);
            _particle2.PlayParticle(true,false,false,false);

            // Needs an SIOTotemInquisition under the totem. The ID is appended to the state name;
            // for example, ID 3 gives "MusicIsland_INQUISITION_Totem03".
            int _totem_id = totem_go.GetComponentInChildren<SIOTotemInquisition>().ID_Totem;
            Singleton.Instance.AudioManager.SetActualArchipelagoState("MusicIsland_INQUISITION_Totem0" + _totem_id.ToString());

        }

        yield return new WaitForSeconds(0.5f);

        StuffToDoWhenItsWhite();

        // With the default flash_delay of 0.75, this waits 0.25 s.
        yield return new WaitForSeconds(flash_delay - 0.5f);

        if (focused)
        {
            Singleton.Instance.FlashManager.DoFlash(flash_delay, 0.5f, 1.5f, null,ActivateWater);
        }
        
        //wait for the break particles ends
        yield return new WaitForSeconds(break_particles_duration - flash_delay);


        Vector3 initial_pos = module_go.transform.position;
        Vector3 target_pos = initial_pos;

        // Only y changes; the module sinks by _move_amount.
        target_pos.y -= _move_amount;

        float time_passed = 0;
        while (true)
        {
            time_passed += Time.deltaTime;
            // The fraction passes 1 after module_movement_duration. Vector3.Lerp clamps it, so the
            // module stops at target_pos.
            float pos_perc = time_passed / module_movement_duration;

            //Ease in out
            pos_perc =  pos_perc * pos_perc * pos_perc * (pos_perc * (6 * pos_perc - 15) + 10);

            module_go.transform.position = Vector3.Lerp(initial_pos, target_pos, pos_perc);

            // On the focused module, each child is clamped once it sinks to its limit and is then
            // detached so it stays there. The limit is 0.5 for the platforms and 0 for the cube.
            if(totem_detached == false)
            {
                if (_totem_platform_must_stay == true)
                {
                    if (totem_platform.transform.position.y <= 0.5f)
                    {
                        totem_platform.transform.position = new Vector3(totem_platform.transform.position.x, 0.5f, totem_platform.transform.position.z);
                        DetachTotem();
                    }
                }
            }

            if (bridge_detached == false)
            {
                if (_totem_platform_must_stay == true)
                {
                    if (bridge_platform.transform.position.y <= 0.5f)
                    {
                        bridge_platform.transform.position = new Vector3(bridge_platform.transform.position.x, 0.5f, bridge_platform.transform.position.z);
                        DetachBridge();
                    }
                }
            }

            if (cube_detached == false)
            {
                if (_totem_platform_must_stay == true)
                {
                    if (cube_to_hide_water_particles.transform.position.y <= 0)
                    {
                        cube_to_hide_water_particles.transform.position = new Vector3(cube_to_hide_water_particles.transform.position.x, 0, cube_to_hide_water_particles.transform.position.z);
                        DetachCube();
                    }
                }
            }
            yield return null;

            // Checked after the frame yields. Because Lerp clamps, the distance drops below 0.01
            // by module_movement_duration at the latest, which ends the loop.
            if (Vector3.Distance(module_go.transform.position, target_pos) < 0.01f)
            {
                module_go.transform.position = target_pos;

                if (_totem_platform_must_stay == true)
                {
                    // Reparenting keeps the world positions, so the platforms rejoin the module at
                    // their clamped heights.
                    AttachPlayerToTotemPlatform(false);
                    AttachBridgeAndTotemPlatform();
                }

                break;
            }
        }

        // Every module runs this when its own movement ends, so one step sets NORMAL and autosaves
        // once per module.
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.SaveManager.Autosave(true);
    }

    #endregion

    #region Reset
    public void ResetModule()
    {
        module_go.transform.position = initial_module_pos;

        // A final module resets only its own position. Its flags and focus are left as they are.
        if(is_final_module == true)
        {
            return;
        }

        totem_platform.transform.position = initial_totem_platform_pos;
        bridge_platform.transform.position = initial_bridge_platform_pos;

        totem_platform.transform.SetParent(module_go.transform);
        bridge_platform.transform.SetParent(totem_platform.transform);

        chains_go.SetActive(true);
        chains_go.GetComponent<MeshRenderer>().enabled = true;
        totem_go.SetActive(true);
        focused = false;

        totem_detached = false;
        bridge_detached = false;
    }
    #endregion

    #region Save & Load
    /// <summary>
    /// Moves the module down from its current position, so repeated calls add up, as LoadElement
    /// relies on.
    /// </summary>
    public void ForceComplete(float _amount,bool _focused = false)
    {
        focused = _focused;
        StuffToDoWhenItsWhite();

        Vector3 initial_pos = module_go.transform.position;
        Vector3 target_pos = initial_pos;

        target_pos.y -= _amount;

        module_go.transform.position = target_pos;

        if (_focused)
        {
            // Puts the platforms at the same 0.5 height the lowering loop clamps them to.
            totem_platform.transform.position = new Vector3(totem_platform.transform.position.x, 0.5f, totem_platform.transform.position.z);
            bridge_platform.transform.position = new Vector3(bridge_platform.transform.position.x, 0.5f, bridge_platform.transform.position.z);
            // Deactivated rather than only having its meshes hidden as in the live sequence;
            // ResetModule activates it again.
            totem_go.SetActive(false);
        }
    }
    #endregion

}
