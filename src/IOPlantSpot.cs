/*
 * Lets the player plant a carried seed on this spot and then turns the island tile below it into a
 * surface tile. When the player's interaction trigger enters while the required seed is equipped,
 * the spot registers with world interaction. Interacting unequips the seed, spawns its carried
 * model here and pulses its scale. When the pulse ends the model is destroyed and a timed series
 * of downward raycasts each replace the island tile that is hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class IOPlantSpot : IOBasicObject
{
    public ObjectAsset object_needed;

    /// <summary>
    /// Visual copy of the seed's carried model, which exists only from PlaceSeed until the grow
    /// animation ends.
    /// </summary>
    private GameObject instance_seed_before_plant;

    private float actual_time;
    /// <summary>
    /// Number of raycasts DoSeedLogic fires; zero or less fires none.
    /// </summary>
    public int levels_to_raise = 1;
    public float time_between_level = 0.1f;
    #region inspector animation variables 
    [SerializeField]
    private float growth_size = 1f;
    [SerializeField]
    private float speed_anim = 1f;
    #endregion 

    private void AnimSeedFinished()
    {
        Destroy(instance_seed_before_plant);

        StartCoroutine(DoSeedLogic());
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        Singleton.Instance.CharacterManager.EquipManager.UnequipObject();

        PlaceSeed();

        StartCoroutine(AnimSeedRutine());

        BlockInteract();

        base.InteractWithPlayer(_character);
    }

    private void PlaceSeed()
    {
        instance_seed_before_plant = Instantiate(object_needed.obj.carry_object);
        instance_seed_before_plant.transform.SetParent(this.transform);
        instance_seed_before_plant.transform.localPosition = Vector3.zero;
        // Lifts the model 0.01 units along its own up axis, since Translate works in local space
        // by default.
        instance_seed_before_plant.transform.Translate(Vector3.up * 0.01f);
    }

    public override void OnTriggerEnter(Collider _object)
    {
        if (CanInteract == false)
            return;

        // Only the collider tagged PlayerInteraction counts, and only while the required seed
        // asset is the one currently equipped.
        if (_object.transform.tag == "PlayerInteraction" && AreSeedCarried())
        { 
            Singleton.Instance.WorldInteraction.ObjectEnters(this.gameObject, SPlayerStateMachine.PLAYERSTATE.NORMAL);
            EnterRangeWithPlayer();
            base.OnTriggerEnter(_object);
        }
    }

    /// <summary>
    /// Checks the inventory for the seed, not the equipped slot; logs an error and returns false
    /// when no seed asset is set.
    /// </summary>
    public bool AreSeedsEquipped()
    {
        if (object_needed != null)
            return Singleton.Instance.InventoryManager.HasEspecificObject(object_needed);
        else
            Debug.LogError("Object needed is null");
        return false;
    }
    public bool AreSeedCarried()
    {
        if (object_needed != null &&
            Singleton.Instance.CharacterManager.EquipManager.HasObjectEquipped &&
            Singleton.Instance.CharacterManager.EquipManager.AssetEquipped == object_needed)
        {
            return true;
        }
        return false;
    }

    private IEnumerator AnimSeedRutine()
    {
        actual_time = 0;
        float value_size = 0;
        // The sine over 0..PI makes the scale rise from 1 to 1 + growth_size and fall back; e.g.
        // growth_size 1 and speed_anim 1 peak at scale 2 after about 1.57 s and end after about
        // 3.14 s.
        while(actual_time < Mathf.PI)
        {
            actual_time += Time.deltaTime * speed_anim;
            value_size = 1 + Mathf.Sin(actual_time) * growth_size;
            instance_seed_before_plant.transform.localScale = new Vector3(value_size, value_size, value_size);

            yield return null;
        }

        AnimSeedFinished();
    }

    private IEnumerator DoSeedLogic()
    {
        yield return null;
        
        for(int i = 0; i < levels_to_raise; i++)
        {
            // Each level waits time_between_level first; with the defaults, one tile changes about
            // 0.1 s after the one-frame delay.
            yield return new WaitForSeconds(time_between_level);
            LaunchRay();
        }
    }

    private void LaunchRay()
    {
        RaycastHit hit_info;

        // Starts 10 units above the spot and casts straight down up to 1000 units, hitting only
        // the IslandTerrain layer.
        Ray r = new Ray(transform.position + Vector3.up * 10, -Vector3.up);
        Debug.DrawRay(r.origin, r.direction, Color.black);

        LayerMask mask = 1 << LayerMask.NameToLayer("IslandTerrain");

        if (Physics.Raycast(r, out hit_info, 1000f, mask))
        {
            IslandGenerator island_hit; 
            Vector3 point = TGScriptUtils.RayHitToTilePos(hit_info, true, out island_hit);
            // A result of (-1,-1,-1) is treated as no usable tile, so nothing is set.
            if (point != new Vector3(-1, -1, -1))
            {
                island_hit.SetTileFromEditor(point, new IslandTileSurface());
            }
        }
    }
}
