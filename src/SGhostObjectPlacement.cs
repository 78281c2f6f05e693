/*
 * Drives the translucent preview ("ghost") of the object a character is about to place or carry.
 * StartPlacing picks a ghost from the character's ghost box manager, sets has_to_update and arms a
 * repeating one-second timer that rebuilds the candidate snap positions. While an object is
 * equipped, Update then either snaps the ghost to the nearest candidate (PLACEABLE) or holds it in
 * front of the player (CARRY), and fades it as the player speeds up. CanPlaceIt tints the ghost
 * white or red, and AnimationCantPlace suspends Update while a short sideways shake plays.
 * StopPlacing hides the ghost and stops the timer and both coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * Handle the ghost object to place, in front and in height.
 * It also clamp the position to closest border or platform box.
 */

public class SGhostObjectPlacement : MonoBehaviour {

    /// <summary>
    /// PLACEABLE makes Update snap the ghost and check it every frame through LogicPlaceable; CARRY
    /// makes it use LogicCarry, which holds the ghost at a fixed spot and polls validity every half
    /// second.
    /// </summary>
    public enum TYPE_GHOST
    {
        PLACEABLE,
        CARRY
    }
    /// <summary>
    /// After Start this field holds the instance rather than the prefab, and StopPlacing resets
    /// object_to_place back to it.
    /// </summary>
    [SerializeField] GameObject default_go_ghost;
    /// <summary>
    /// Gates Update: StartPlacing and CantPlaceFinished set it, while StopPlacing and
    /// AnimationCantPlace clear it so nothing else moves the ghost.
    /// </summary>
    bool has_to_update = false;
    public GameObject object_to_place;
    Transform player_follow;
    /// <summary>
    /// Shake settings used by CantPlaceRutine: time_sin is how long it lasts, speed_sin the angular
    /// speed and distance_sin the amplitude. With the defaults the offset is 0.1*sin(10t) for t up
    /// to 0.5, ending near 0.1*sin(5) ≈ -0.096.
    /// </summary>
    [SerializeField] float time_sin = 0.5f;
    [SerializeField] float speed_sin = 10f;
    [SerializeField] float distance_sin = 0.1f;

    [SerializeField] GameObject ghost_bridge;

    bool can_place_it;
    Color color_to_paint;

    SEquipObjectManager equip_manager;

    IEnumerator rutine_cant_place;
    IEnumerator check_valid_front_rutine;
    SLookForClosestBorderPoint LookClosestBorderScript;
    SClampedRayPositionsManager RayClampedPositionsScript;
    /// <summary>
    /// Largest distance at which a candidate may win. It is horizontal for top-face, border, wall
    /// and ray candidates and full 3D for box and custom positions.
    /// </summary>
    [SerializeField] float min_distance_clamp = 1f;
    /// <summary>
    /// Snap points collected from the boxes on the current island. RefreshClampledPositions
    /// rebuilds the list every second and drops points that sit within 0.9 of any box bottom.
    /// </summary>
    List<SClampedPosition> list_clamped_positions = new List<SClampedPosition>();
    /// <summary>
    /// Holds the three singleton candidates. ClampGhost reads their index as the clamp type, so the
    /// order is 0 border, 1 wall, 2 ray.
    /// </summary>
    List <SClampedPosition> list_alternative_clamped = new List <SClampedPosition>();
    List<SBaseBox> list_all_boxes = new List<SBaseBox>();
    /// <summary>
    /// Custom positions after CreateCustomClampedPositions has removed the occupied ones.
    /// </summary>
    List<SClampedPosition> list_clamped_custom = new List<SClampedPosition>();
    /// <summary>
    /// True when the last ClampGhost call snapped to a candidate; PlaceGhostInFront clears it.
    /// </summary>
    public bool is_pos_clamped;

    // 2024.09.20: We are not using SCharacterCommand to get this scripts because we don't want
    // to be only used from the player cos we could ghost positions of other characters.
    SCharacterManager character_manager;
    SCharacterController character_controller;
    STimer timer_refresh_clamped;

    /// <summary>
    /// Created on the first AdjustOpacityToPlayerSpeed call and reused afterwards.
    /// </summary>
    MaterialPropertyBlock material_block_ghost;

    TYPE_GHOST type_of_ghost;
    float speed_player_normalized;

    private void Start()
    {
        // Start needs an SCharacterManager on a parent, because the following lines use it
        // directly.
        character_manager = GetComponentInParent<SCharacterManager>();
        character_controller = character_manager.GetComponentInChildren<SCharacterController>();

        player_follow = character_manager.PlayerFollow;
        equip_manager = character_manager.EquipManager;
        if (default_go_ghost != null)
        {
            // The prefab is replaced by a hidden instance parented to this transform, so the scene
            // copy is what gets shown, moved and tinted.
            default_go_ghost = Instantiate(default_go_ghost);
            default_go_ghost.SetActive(false);
            default_go_ghost.transform.SetParent(transform);
            object_to_place = default_go_ghost;
        }

        if (ghost_bridge != null)
        {
            ghost_bridge = Instantiate(ghost_bridge);
            ghost_bridge.transform.SetParent(transform);
            ghost_bridge.SetActive(false);
        }

        ghost_bridge.SetActive(false);

        LookClosestBorderScript = Singleton.Instance.LookForClosestBorderPoint;
        RayClampedPositionsScript = Singleton.Instance.ClampedWaterPositions;
        // The timer is added here. StartPlacing arms it and StopPlacing stops it.
        timer_refresh_clamped = gameObject.AddComponent<STimer>();
    }
    private void Update()
    {
        // Both conditions must hold. During the can't-place shake has_to_update is false, so the
        // coroutine alone positions the ghost.
        if (has_to_update && character_manager.EquipManager.HasObjectEquipped)
        {
            if (type_of_ghost == TYPE_GHOST.PLACEABLE)
            {
                LogicPlaceable();
            }
            else
            {
                LogicCarry();
            }

            AdjustOpacityToPlayerSpeed();
        }
    }
    void AdjustOpacityToPlayerSpeed()
    {
        // We normalize the speed. 6f is the top speed value of the PLayer.
        speed_player_normalized = Singleton.Instance.CharacterController.ActualSpeed / 6f;

        if (material_block_ghost == null)
        {
            material_block_ghost = new MaterialPropertyBlock();            
        }

        // 2024.09.27 Lerp to 0.3f to 0.05f adjusted to speed player
        float aux_opacity = Mathf.Lerp(0.3f, 0.05f, speed_player_normalized);
        // The property block overrides the two shader values per renderer without touching the
        // shared materials.
        material_block_ghost.SetFloat("_Opacity", aux_opacity);
        material_block_ghost.SetFloat("_TextureOpacity", aux_opacity);

        List<Renderer> aux_list_renderers = new List<Renderer>();
        // Renderers are gathered again on every call, so children added to the ghost later are
        // covered too.
        aux_list_renderers.AddRange(object_to_place.GetComponentsInChildren<Renderer>());
        for (int i = 0; i < aux_list_renderers.Count; i++)
        {
            aux_list_renderers[i].SetPropertyBlock(material_block_ghost);
        }      
    }
    void LogicPlaceable()
    {
        object_to_place.SetActive(true);
        // ClampGhost sets the final position first, so the validity check on the next line tests
        // where the ghost actually ends up.
        ClampGhost();

        CanPlaceIt(character_manager.EquipManager.CanPlaceBoxAtGhostPosition(object_to_place));

        // Stops the carry poll left over from CARRY mode so it cannot overwrite this frame's tint.
        if (check_valid_front_rutine != null) { StopCoroutine(check_valid_front_rutine); check_valid_front_rutine = null; }

        // The rotation is rebuilt from the equipped object's rotation, aligned through
        // TGScriptUtils to two vectors taken from the ghost's current transform. Because of this,
        // the rotation that ClampGhost just set feeds into the result.
        Vector3 new_up_vector = TGScriptUtils.GetClosestTransformVector(object_to_place.transform, Vector3.up);
        Vector3 new_front_vector = TGScriptUtils.GetClosestTransformVector(object_to_place.transform, Vector3.forward);

        object_to_place.transform.rotation = TGScriptUtils.GetAlignedRotationWithVector(equip_manager.EquippedGo.transform.rotation,
            new_front_vector, new_up_vector);
    }
    void LogicCarry()
    {

        // The poll starts once and keeps running until StopPlacing or a PLACEABLE frame stops it.
        if (check_valid_front_rutine == null)
        {
            check_valid_front_rutine = CheckValidFrontRutine();
            StartCoroutine(check_valid_front_rutine);
        }

        if (!object_to_place.activeInHierarchy) object_to_place.SetActive(true);
        // The ghost is lifted only 0.1 here, compared with the 0.5 used by the placement paths.
        object_to_place.transform.position = player_follow.position + player_follow.forward * equip_manager.DistancePlaceFront;
        object_to_place.transform.position += Vector3.up * .1f;
        object_to_place.transform.LookAt(object_to_place.transform.position + player_follow.forward);
    }
    Vector3 GetPosInFrontByRayDown()
    {   
        // The ray starts 4 units above the point in front and is 4 units long, so it finds
        // surfaces between that height and the player-follow height.
        Ray ray = new Ray(player_follow.position + (player_follow.forward * equip_manager.DistancePlaceFront) +
                          (Vector3.up * 4f), Vector3.down);
        RaycastHit[] aux_list_hits;

        LayerMask aux_layer_mask = (1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")) |
                              (1 << LayerMask.NameToLayer("IslandTerrain"));

        Debug.DrawRay(ray.origin, ray.direction * 4f);

        bool is_water = false;
        aux_list_hits = Physics.RaycastAll(ray, 4f, aux_layer_mask);

        // 2024.09.25 Sort the hits by nearest distance.
        RaycastHit aux_hit;
        // Bubble sort by ascending distance, because RaycastAll returns hits in no set order.
        // Example: distances [2.5, 0.8, 1.1] become [0.8, 1.1, 2.5].
        for (int j = 0; j < aux_list_hits.Length; j++)
        {            
            for (int i = 0; i < aux_list_hits.Length; i++)
            {
                if (i == 0)
                {
                    continue;
                }

                if (aux_list_hits[i - 1].distance > aux_list_hits[i].distance)
                {
                    aux_hit = aux_list_hits[i - 1];
                    aux_list_hits[i - 1] = aux_list_hits[i];
                    aux_list_hits[i] = aux_hit;
                }
            }
        }

        for (int i = 0; i < aux_list_hits.Length; i++)
        {
            is_water = false;

            // 2024.09.26 Check for boxes with a wind area, and ignore them.
            if (aux_list_hits[i].transform.GetComponent<SBaseBox>() != null)
            {
                if (aux_list_hits[i].transform.GetComponent<SBaseBox>().WindAreaAffecting != null)
                {                    
                    is_water = true;                    
                }
            }

            if (is_water == false)
            {
                return aux_list_hits[i].point + (Vector3.up * 0.01f);
            }
        }

        // If all the raycast hit something with a wind area affecting, we return the position in front.
        aux_list_hits = Physics.RaycastAll(ray, 4f, aux_layer_mask);
        // Used when nothing was hit or every hit was skipped. It gives a flat point at
        // player-follow height.
        return player_follow.position + (player_follow.forward * equip_manager.DistancePlaceFront) +
                          (Vector3.up * 0.01f);
    }
    void ClampGhost()
    {
        Vector3 aux_pos_front = GetPosInFrontByRayDown();
        // 5000 acts as "no candidate yet". A candidate must also be closer than min_distance_clamp
        // to win.
        float aux_distance = 5000f;
        float aux_closer_distance = 5000f;
        SClampedPosition aux_closer_clamped = null;

        for (int i = 0; i < list_clamped_positions.Count; i++)
        {
            aux_distance = Vector3.Distance(list_clamped_positions[i].clamped_pos, aux_pos_front);
            if (aux_distance < min_distance_clamp && aux_distance < aux_closer_distance)
            {
                aux_closer_distance = aux_distance;
                aux_closer_clamped = list_clamped_positions[i];
            }
        }

        if (aux_closer_clamped != null)
        {
            // The winner is replaced by a new SClampedPosition with the same position and rotation
            // but priority 10.
            aux_closer_clamped = new SClampedPosition(aux_closer_clamped.clamped_pos, aux_closer_clamped.clamped_rotation, 10);
        }
      
        SClampedPosition aux_top_pos = TryGetTopClampedPosInFront();
        if (aux_top_pos != null)
        {
            // We check if exist a box at this height, so in this case we ignore this option.
            bool aux_can_be_the_clamped = true;
            // The top-face candidate is dropped when a box bottom lies within 0.9 of it, since
            // that spot is already filled.
            for (int i = 0; i < list_all_boxes.Count; i++)
            {
                if (list_all_boxes[i] != null && Vector3.Distance(list_all_boxes[i].Bottom, aux_top_pos.clamped_pos) < 0.9f)
                {
                    aux_can_be_the_clamped = false;                    
                    break;
                }
            }

            if (aux_can_be_the_clamped)
            {
                // Horizontal distance is used here because the top-face point sits above the
                // ground point found by the downward ray.
                aux_distance = TGScriptUtils.DistanceIgnoringYValue(aux_pos_front, aux_top_pos.clamped_pos);
                if (aux_distance < min_distance_clamp && aux_distance < aux_closer_distance)
                {
                    aux_closer_distance = aux_distance;
                    aux_closer_clamped = aux_top_pos;
                }
            }            
        }

        // The fallback sources are consulted only when neither a box point nor the top face won.
        if (aux_closer_clamped == null)
        {
            SClampedPosition aux_closest = LookClosestBorderScript.GetClosestPoint(aux_pos_front, Quaternion.identity);
            SClampedPosition aux_closest_on_wall = LookClosestBorderScript.GetClosestPointOnWall(aux_pos_front, Quaternion.identity);            
            SClampedPosition aux_from_ray = RayClampedPositionsScript.GetClampedPosition(aux_pos_front);

            list_alternative_clamped.Clear();
            list_alternative_clamped = new List<SClampedPosition>();
            list_alternative_clamped.Add(aux_closest);
            list_alternative_clamped.Add(aux_closest_on_wall);
            list_alternative_clamped.Add(aux_from_ray);

            // Custom positions use 3D distance against the same running minimum, and they set no
            // clamp type.
            for (int i = 0; i < list_clamped_custom.Count; i++)
            {
                aux_distance = Vector3.Distance(list_clamped_custom[i].clamped_pos, aux_pos_front);
                if (aux_distance < min_distance_clamp && aux_distance < aux_closer_distance)
                {
                    aux_closer_distance = aux_distance;
                    aux_closer_clamped = list_clamped_custom[i];
                }
            }

            // Here, we get the closest position form the border, the 
            // world border, and the ray in front.
            for (int i = 0; i < list_alternative_clamped.Count; i++)
            {
                if (list_alternative_clamped[i] != null)
                {
                    aux_distance = TGScriptUtils.DistanceIgnoringYValue(aux_pos_front, list_alternative_clamped[i].clamped_pos);
                                      
                    if (aux_distance < min_distance_clamp && aux_distance < aux_closer_distance)
                    {
                        // The clamp type is reported only when a candidate becomes the running
                        // best, so the last improvement decides it.
                        switch (i)
                        {
                            case 0:
                                Singleton.Instance.PullManager.CurrentClampType = SPullManager.CLAMPTYPE.BORDER;
                                break;
                            case 1:
                                Singleton.Instance.PullManager.CurrentClampType = SPullManager.CLAMPTYPE.WALL;
                                break;
                            case 2:
                                Singleton.Instance.PullManager.CurrentClampType = SPullManager.CLAMPTYPE.RAY;
                                break;
                        }
                        aux_closer_distance = aux_distance;
                        aux_closer_clamped = list_alternative_clamped[i];
                    }
                }
            }

            // Priority pass: any in-range alternative with a strictly lower priority value
            // replaces the winner whatever its distance. Example: RAY at 0.3 with priority 2 loses
            // to BORDER at 0.8 with priority 1 when min_distance_clamp is 1.
            for (int i = 0; i < list_alternative_clamped.Count; i++)
            {
                if (list_alternative_clamped[i] != null)
                {
                    aux_distance = TGScriptUtils.DistanceIgnoringYValue(aux_pos_front, list_alternative_clamped[i].clamped_pos);
                    if (aux_distance < min_distance_clamp && list_alternative_clamped[i].priority < aux_closer_clamped.priority)
                    {                        
                        aux_closer_clamped = list_alternative_clamped[i];
                    }
                }
            }
        }

        if (aux_closer_clamped != null)
        {
            // The 0.5 lift matches PlaceGhostInFront and CantPlaceRutine.
            object_to_place.transform.position = aux_closer_clamped.clamped_pos + (Vector3.up * .5f);
            object_to_place.transform.rotation = aux_closer_clamped.clamped_rotation;
            is_pos_clamped = true;
        }
        else // We don't clamp anything
        {
            PlaceGhostInFront();
        }
    }
    void PlaceGhostInFront()
    {
        Singleton.Instance.PullManager.CurrentClampType = SPullManager.CLAMPTYPE.NOTCLAMPED;
        Vector3 aux_pos_front = GetPosInFrontByRayDown();
        is_pos_clamped = false;
        object_to_place.transform.position = aux_pos_front + (Vector3.up * .5f);
        // The unsnapped ghost faces along the player's forward direction.
        object_to_place.transform.rotation = Quaternion.LookRotation(player_follow.forward,Vector3.up);
    }
    void PlaceBridgeGhost()
    {
        // Acts only for bridge boxes. The bridge ghost shows while the equipped object is upright,
        // meaning a dot above 0.9, about 25.8 degrees or less from world up.
        if (equip_manager.BoxScriptObjectEquipped is SBridgeBoxLogic)
        {
            if (Vector3.Dot(equip_manager.EquippedGo.transform.up, Vector3.up) > 0.9f)
            {
                if (ghost_bridge.activeInHierarchy == false)
                {
                    ghost_bridge.SetActive(true);
                }
                ghost_bridge.transform.position = object_to_place.transform.position;
                ghost_bridge.transform.rotation = TGScriptUtils.GetAlignedRotationWithVector(equip_manager.EquippedGo.transform.rotation,
                    object_to_place.transform.forward);
            }
            else
            {
                if (ghost_bridge.activeInHierarchy)
                {
                    ghost_bridge.SetActive(false);
                }
            }
        }
    }
        
    SClampedPosition TryGetTopClampedPosInFront()
    {
        // Same idea as GetPosInFrontByRayDown, but the ray starts 3 units up, is 3 long and checks
        // a single layer.
        Ray ray = new Ray(player_follow.position + (player_follow.forward * equip_manager.DistancePlaceFront) +
                   (Vector3.up * 3f), Vector3.down);
        RaycastHit aux_hit;
        LayerMask aux_layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
        if (Physics.Raycast(ray, out aux_hit, 3f, (1 << aux_layer)))
        {
            SBaseBox aux_box = aux_hit.transform.GetComponentInChildren<SBaseBox>();
            if (aux_box != null)
            {
                return aux_box.GetTopFaceClampedPos();
            }
        }        
        return null;
    }
    IEnumerator CheckValidFrontRutine()
    {
        // Time is summed from deltaTime, so the first check comes about 0.5 s after the coroutine
        // starts.
        float time_to_check = 0.5f;
        float actual_time = 0f;
        while (true)
        {
            actual_time += Time.deltaTime;
            if (actual_time >= time_to_check)
            {
                actual_time = 0f;
                CanPlaceIt(character_manager.EquipManager.CanPlaceBoxAtGhostPosition(object_to_place));
            }
            yield return null;
        }
    }
    public void AnimationCantPlace()
    {
        // Pausing Update leaves the shake coroutine as the only thing moving the ghost.
        has_to_update = false;
        if (rutine_cant_place != null) { StopCoroutine(rutine_cant_place); rutine_cant_place = null; }
        rutine_cant_place = CantPlaceRutine();
        StartCoroutine(rutine_cant_place);
    }
    void CantPlaceFinished()
    {
        // Runs from inside the coroutine itself. The break that follows the call ends its loop.
        StopCoroutine(rutine_cant_place);
        rutine_cant_place = null;
        has_to_update = true;
    }
    IEnumerator CantPlaceRutine()
    {
        float actual_time = 0f;
        while (true)
        {
            // The base position is recomputed every frame, so the shake follows the player as they
            // move.
            object_to_place.transform.position = player_follow.position + player_follow.forward * equip_manager.DistancePlaceFront;
            object_to_place.transform.position += Vector3.up * .5f;
            object_to_place.transform.LookAt(object_to_place.transform.position + player_follow.forward);

            actual_time += Time.deltaTime;
            // The offset runs along the default ghost's right axis, not along object_to_place's.
            object_to_place.transform.position += default_go_ghost.transform.right * distance_sin * Mathf.Sin(actual_time * speed_sin);

            if (actual_time >= time_sin)
            {
                CantPlaceFinished();
                break;
            }
            yield return null;
        }
    }
    
    public void CanPlaceIt(bool _can_place_it)
    {
        can_place_it = _can_place_it;
        if (can_place_it)
        {            
            color_to_paint = Color.white;
        }
        else
        {         
            color_to_paint = Color.red;
        }
        RecursiveSetColor(object_to_place.transform);
    }    

    /// <summary>
    /// Walks the whole hierarchy depth-first and only changes materials that expose _AimColor.
    /// </summary>
    void RecursiveSetColor(Transform _trans)
    {
        Renderer rend = _trans.GetComponent<Renderer>();
        if (rend != null)
        {          
            // In Unity, reading Renderer.materials gives per-renderer material instances, unlike
            // the property block used for opacity.
            for (int i = 0; i < rend.materials.Length; i++)
            {
                if (rend.materials[i].HasProperty("_AimColor") == true)
                {
                      rend.materials[i].SetColor("_AimColor", color_to_paint);
                }
            }
        }
        for (int i = 0; i < _trans.childCount; i++)
        {
            RecursiveSetColor(_trans.GetChild(i));
        }
    }

    public void SetGhostGO(GameObject _go)
    {
        default_go_ghost.SetActive(false);
        // A previous custom ghost is destroyed, but the default ghost is only hidden so it can be
        // reused.
        if (object_to_place != null && object_to_place != default_go_ghost) Destroy(object_to_place);
        object_to_place = Instantiate(_go);
        object_to_place.transform.SetParent(transform);
        object_to_place.transform.localPosition = Vector3.zero;
        ShowObjectPlace(true);
    }
    
    public void StartPlacing(TYPE_GHOST _type = TYPE_GHOST.PLACEABLE)
    {
        type_of_ghost = _type;

        has_to_update = true;
        // Without a box script the EMPTY ghost is used; otherwise the ghost matches the equipped
        // box's custom ghost type.
        if (character_manager.EquipManager.BoxScriptObjectEquipped == null)
        {
            object_to_place = character_manager.GhostBoxManager.GetGhostBox(SGhostBoxManager.GHOSTBOXTYPE.EMPTY);
        }
        else
        {
            object_to_place = character_manager.GhostBoxManager.GetGhostBox(character_manager.EquipManager.BoxScriptObjectEquipped.GetCustomGhostType());
        }

        color_to_paint = Color.white;
        RecursiveSetColor(object_to_place.transform);
        ShowObjectPlace(true);

        // Snap candidates are rebuilt every second for as long as placing lasts.
        timer_refresh_clamped.StartTimer(1f, true, RefreshClampledPositions);
        ghost_bridge.SetActive(false);
    }

    void RefreshClampledPositions()
    {
        list_clamped_positions.Clear();
        list_all_boxes.Clear();
        if (character_manager.CurrentIsland != null)
        {
            list_all_boxes.AddRange(character_manager.CurrentIsland.GetComponentsInChildren<SBaseBox>());
        }

        for (int i = 0; i < list_all_boxes.Count; i++)
        {
            // Each box appends its own snap points based on the box script that is currently
            // equipped.
            list_all_boxes[i].AddPositionsToClampedList(ref list_clamped_positions, equip_manager.BoxScriptObjectEquipped);
        }
        // The loop runs backwards so RemoveAt does not shift entries not yet visited. Points
        // within 0.9 of any box bottom count as occupied.
        for (int i = list_clamped_positions.Count - 1; i >= 0; i--)
        {
            for (int j = 0; j < list_all_boxes.Count; j++)
            {
                if (Vector3.Distance(list_all_boxes[j].Bottom, list_clamped_positions[i].clamped_pos) < 0.9f)
                {
                    list_clamped_positions.RemoveAt(i);
                    break;
                }
            }
        }

        CreateCustomClampedPositions();
    }
    void CreateCustomClampedPositions()
    {
        // The list is replaced by the singleton's result, and the loop below then removes entries
        // from that list.
        list_clamped_custom = Singleton.Instance.CustomClampedPositions.ReturnAllCustomClampedPositions();
        Vector3 aux_halfEx = new Vector3(.4f, .4f, .4f);

        for (int i = list_clamped_custom.Count - 1; i >= 0; i--)
        {
            // Checks a 0.8-unit cube centred 0.5 above the point against all layers (-1), ignoring
            // triggers. Any overlap drops the position.
            bool aux_intersects = Physics.CheckBox(list_clamped_custom[i].clamped_pos + Vector3.up * 0.5f, aux_halfEx, list_clamped_custom[i].clamped_rotation, -1, QueryTriggerInteraction.Ignore);
            if (aux_intersects == true)
            {
                list_clamped_custom.RemoveAt(i);
            }
        }
    }

    public void StopPlacing(bool _destroy_previous = true)
    {

        has_to_update = false;

        object_to_place.SetActive(false);
        object_to_place = default_go_ghost;

        ghost_bridge.SetActive(false);
        timer_refresh_clamped.Stop();

        if (check_valid_front_rutine != null)
        {
            StopCoroutine(check_valid_front_rutine);
            check_valid_front_rutine = null;
        }

        if (rutine_cant_place != null)
        {
            StopCoroutine(rutine_cant_place);
            rutine_cant_place = null;
        }
    }

    public void ShowObjectPlace(bool _value)
    {
        // Characters that are not the main character never show the ghost renderer, but hiding it
        // is always allowed.
        if (_value && !GetComponentInParent<SCharacterManager>().IsMainCharacter)
            return;

        if (object_to_place != null)
        {
            // 2024.10.01 If in a Prefab variant, the default ghost didn't has the render component, it 
            // caused an error when we tried to enable or disable it.
            if (object_to_place.GetComponent<Renderer>() == null)
            {
                return;
            }

            // Only the root renderer is toggled, so renderers on children keep their state.
            object_to_place.GetComponent<Renderer>().enabled = _value;
        }       
    }
}
