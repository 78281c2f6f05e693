/*
 * Drives a wild or domesticated animal on top of the shared AI state machine, reacting to the
 * player's range, speed, height and equipped fruit. Update and PlayerEntersRange pick between
 * flee, go-to-fruit, follow and the pet prompt. ChangeAiState redirects idle and patrol to
 * GETTOGETHER for together-mission animals, and EnterState adds emojis, sounds and particles
 * before deferring to the base. Input events funnel into InteractPressed, which either sends a
 * go-to-fruit animal to the player or opens a hold-to-pet button whose completion enters PET.
 * Feeding from the player domesticates the animal and can complete the island. Domestication and a
 * one-time feed stat persist through SAnimalSaveData keyed by the SGUID component, except for
 * together-mission animals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SAIBasicAnimal : SAIBaseLogic, SISaveElement
{
    /// <summary>
    /// Prefab that Shit spawns after eating; it is only used when the animal type is SHITTER.
    /// </summary>
    [SerializeField]
    GameObject shit_go;
    public ObjectAsset asset_fruit;
    /// <summary>
    /// Chooses the branch that Update, PlayerEntersRange and InteractPressed take; EatFruit sets it
    /// when the player feeds the animal, and LoadElement restores it.
    /// </summary>
    [SerializeField]
    bool is_domesticated = false;
    /// <summary>
    /// Anchor for speech-bubble emojis, taken in Start from the first SkinnedMeshRenderer under the
    /// parent.
    /// </summary>
    GameObject skinned_mesh_GO;
    bool can_pet_animal = false;
    /// <summary>
    /// When set, Start subscribes to island and cave-teleport events, so the hungry emoji follows
    /// which island the player is on.
    /// </summary>
    [SerializeField]
    bool is_feeding_mission = false;
    /// <summary>
    /// Read only together with is_feeding_mission, in EatFruit.
    /// </summary>
    [SerializeField]
    bool feeding_completes_island;
    [SerializeField]
    bool is_together_mission = false;
    /// <summary>
    /// True while the food emoji is the last one shown or is queued, so entering PATROL does not
    /// queue it twice; showing any other emoji clears it.
    /// </summary>
    bool is_show_hungry_emoji = false;

    public bool IsDomesticated { get => is_domesticated; set => is_domesticated = value; }

    public GameObject SkinnedMesh => skinned_mesh_GO;
    public bool IsTogetherMission { get => is_together_mission; set => is_together_mission = value; }
    /// <summary>
    /// The setter mirrors the flag into the PET interact prompt and ignores unchanged values, so
    /// Update can assign it every frame without repeating UI calls.
    /// </summary>
    public bool CanPetAnimal
    {
        get
        {
            return can_pet_animal;
        }
        set
        {
            if (value != can_pet_animal)
            {
                if (value)
                {
                    // Turning on only takes effect while the character is in NORMAL or FEED;
                    // otherwise the flag stays false and Update retries next frame.
                    if (Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.NORMAL || Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.FEED)
                    {
                        Singleton.Instance.UI_Manager.SetVisibleInteract(value, TYPE_UI_INTERACT.PET);

                        can_pet_animal = value;
                    }
                }
                else
                {
                    Singleton.Instance.UI_Manager.SetVisibleInteract(false, TYPE_UI_INTERACT.PET);

                    can_pet_animal = value;
                }
            }
        }
    }
    [SerializeField]
    bool draw_debug = false;

    [SerializeField]
    SSpeechBubble.COLOR_BUBBLE emoji_color;

    /// <summary>
    /// Both particles are looked up by name in Start from the SObjectParticleGroup on this object.
    /// </summary>
    SObjectParticleSingle love_particle;
    SObjectParticleSingle eating_particle;

    /// <summary>
    /// The parent rigidbody starts frozen. With an islands manager present, only ActivatePhysics
    /// releases it; otherwise gravity is switched on right away while isKinematic stays true.
    /// </summary>
    protected override void Start()
    {
        transform.parent.GetComponent<Rigidbody>().useGravity = false;
        transform.parent.GetComponent<Rigidbody>().isKinematic = true;

        base.Start();

        if (Singleton.Instance.IslandsManager != null)
        {
            // ActivatePhysics runs on every island change, not just the first, and filters by
            // island itself.
            Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(ActivatePhysics);
        }
        else
        {
            transform.parent.GetComponent<Rigidbody>().useGravity = true;
        }

        Singleton.Instance.InputManager.OnSendInput.AddListener(ReceiveInput);

        skinned_mesh_GO = transform.parent.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;

        player_detection.RangePlayer = AnimalData.max_range;

        if (is_feeding_mission)
        {
            Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(ShowStartEmoji);
            Singleton.Instance.TeleportCavesManager.OnTeleportToCave.AddListener(HideEmoji);
            Singleton.Instance.TeleportCavesManager.OnTeleportToIsland.AddListener(ShowStartEmoji);
        }

        love_particle = GetComponent<SObjectParticleGroup>().GetParticle("love");
        eating_particle = GetComponent<SObjectParticleGroup>().GetParticle("eat");

        // Cached so ShowEmoji can recognise the food emoji by string comparison; asset_fruit must
        // be assigned before Start.
        food_emoji = asset_fruit.obj.fruit_emoji;


        // Guitar-reaction components are added to the movement object only for animals outside a
        // together mission.
        if (!is_together_mission)
        {
            BaseMovement.gameObject.AddComponent<SAffectedGuitarGetAround>();
            BaseMovement.gameObject.AddComponent<SAffectedGuitarShowEmoji>();
        }

        // The large mass keeps the animal hard to shove once its rigidbody becomes non-kinematic.
        transform.parent.GetComponent<Rigidbody>().mass = 1000f;
    }
    string food_emoji;
    /// <summary>
    /// Handle of the running voice coroutine, so EnterState can stop it before starting another or
    /// on leaving a sound state.
    /// </summary>
    IEnumerator rutine_sound;
    /// <summary>
    /// Each frame while the player is in detection range, a wild animal may switch to FLEE and a
    /// domesticated one updates the pet prompt. Out of range, the prompt is cleared.
    /// </summary>
    void Update()
    {
        if (player_in_range)
        {
            // GETTOGETHER animals ignore the player here and leave the pet prompt as it is.
            if(CurrentState.MyState == SAiBaseState.AI_STATE.GETTOGETHER)
            {
                return;
            }
            if (!is_domesticated)
            {
                if (CurrentState.MyState != SAiBaseState.AI_STATE.PET)
                {
                    // Example: with player_speed_to_flee at 4, a player moving at 5 causes a flee
                    // anywhere in range. A slower player who is still moving only does so inside
                    // close_range.
                    if (character_controller.ActualSpeed > AnimalData.player_speed_to_flee)
                    {
                        ChangeAiState(SAiBaseState.AI_STATE.FLEE);
                    }
                    else if (Vector3.Distance(character_controller.transform.position, transform.position) < AnimalData.close_range && CurrentState.MyState != SAiBaseState.AI_STATE.GO_PLAYER_FRUIT && character_controller.ActualSpeed > 0)
                    {
                        ChangeAiState(SAiBaseState.AI_STATE.FLEE);
                    }
                    else if (CurrentState.MyState == SAiBaseState.AI_STATE.GO_PLAYER_FRUIT && character_controller.ActualSpeed > 0)
                    {
                        // An animal already heading to the fruit still flees from a moving player
                        // inside close_range; a player standing still lets it arrive.
                        if (Vector3.Distance(character_controller.transform.position, transform.position) < AnimalData.close_range)
                        {
                            ChangeAiState(SAiBaseState.AI_STATE.FLEE);
                        }
                    }


                }
            }
            else
            {
                // The prompt is offered only while the animal is not fleeing, heading to fruit,
                // eating or being petted, and only while the player stands at the same height.
                if (CurrentState.MyState != SAiBaseState.AI_STATE.FLEE && CurrentState.MyState != SAiBaseState.AI_STATE.GO_PLAYER_FRUIT && CurrentState.MyState != SAiBaseState.AI_STATE.EATING && CurrentState.MyState != SAiBaseState.AI_STATE.PET)
                {
                    if (Singleton.Instance.CharacterController.SameHeightABS(transform.position))
                    {
                        CanPetAnimal = true;
                    }
                    else
                    {
                        CanPetAnimal = false;
                    }
                }
                else
                {
                    CanPetAnimal = false;
                }
            }
        }
        else
        {
            // Leaving range clears the prompt through the setter, which also hides the PET UI.
            CanPetAnimal = false;


        }
    }

    /// <summary>
    /// Three different press event names all lead to InteractPressed; any other input string is
    /// ignored.
    /// </summary>
    public void ReceiveInput(string _input)
    {
        if (_input == "OnInputButtonADown")
        {
            InteractPressed();
        }

        if (_input == "OnInputUseDown")
        {
            InteractPressed();
        }

        if (_input == "OnInputClickDown")
        {
            InteractPressed();
        }
    }

    /// <summary>
    /// Releases the rigidbody only when the island that owns this animal is the player's current
    /// one; this method never freezes it again.
    /// </summary>
    void ActivatePhysics()
    {
        if (GetComponentInParent<IslandGenerator>() != null && GetComponentInParent<IslandGenerator>().transform == Singleton.Instance.CharacterManager.CurrentIsland)
        {
            Debug.LogError("Invoke activate shiter physics last 10");
            transform.parent.GetComponent<Rigidbody>().useGravity = true;
            transform.parent.GetComponent<Rigidbody>().isKinematic = false;
        }
    }

    /// <summary>
    /// Called on island change and on teleport back from a cave. An undomesticated feeding-mission
    /// animal that is active on the player's island shows the food emoji statically, and in any
    /// other island case the emoji is hidden. Domesticated or non-mission animals are left
    /// untouched.
    /// </summary>
    public void ShowStartEmoji()
    {
        if (is_feeding_mission && !IsDomesticated)
        {
            if (transform.GetComponentInParent<IslandGenerator>() == null)
            {
                HideEmoji();
            }
            else if (Singleton.Instance.CharacterManager.CurrentIsland == GetComponentInParent<IslandGenerator>().transform)
            {
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }
                ShowEmoji(food_emoji, true);
            }
            else
            {
                HideEmoji();
            }
        }

    }
    /// <summary>
    /// The hungry flag ends up true only when the string equals the cached food emoji, so showing
    /// "Scared" clears it.
    /// </summary>
    public void ShowEmoji(string _s, bool _is_static = false)
    {
        Singleton.Instance.SpeechBubbleManager.ShowEmoji(_s, skinned_mesh_GO, SSpeechBubble.COLOR_BUBBLE.WHITE, _is_static);
        if (_s == food_emoji)
        {
            is_show_hungry_emoji = true;
        }
        else
        {
            is_show_hungry_emoji = false;
        }
    }
    public void HideEmoji()
    {
        Singleton.Instance.SpeechBubbleManager.HideEmoji(skinned_mesh_GO);
    }

    /// <summary>
    /// For together-mission animals, requests for IDLE or PATROL become GETTOGETHER; every other
    /// request, and every other animal, passes straight to the base.
    /// </summary>
    public override void ChangeAiState(SAiBaseState.AI_STATE _state)
    {
        if (is_together_mission)
        {
            //Hack esto porque tenían que estar siempre siguiendo al player.
            if(_state == SAiBaseState.AI_STATE.IDLE || _state == SAiBaseState.AI_STATE.PATROL)
            {
                // The nested call ends after one step, because GETTOGETHER is neither IDLE nor
                // PATROL.
                ChangeAiState(SAiBaseState.AI_STATE.GETTOGETHER);
                return;
            }
        }

        base.ChangeAiState(_state);
    }

    /// <summary>
    /// Acts only when the player is at the same height, grounded and on the A* path. A domesticated
    /// animal goes for the equipped fruit or starts following from idle or patrol. A wild animal
    /// goes for the fruit unless the player moves fast enough to scare it.
    /// </summary>
    protected override void PlayerEntersRange()
    {
        base.PlayerEntersRange();

        if (BaseMovement != null)
        {
            if (CurrentState.MyState == SAiBaseState.AI_STATE.GETTOGETHER)
            {
                return;
            }
            if (is_domesticated)
            {
                //SI EL PERSONAJE MIDE LO MISMO
                if (Singleton.Instance.CharacterController.SameHeightABS(transform.position))
                {
                    if (Singleton.Instance.CharacterController.IsOnGround() && Singleton.Instance.CharacterController.IsPlayerOnAstarPath())
                    {
                        //Fruta del animal
                        //SI TIENE LA FRUTA EQUIPADA Y NO TIENE EL ESTADO ACTUAL
                        if (asset_fruit != null && Singleton.Instance.CharacterManager.EquipManager.AssetEquipped == asset_fruit && CurrentState.MyState != SAiBaseState.AI_STATE.EATING)
                        {
                            //Va a por la fruta
                            ChangeAiState(SAiBaseState.AI_STATE.GO_PLAYER_FRUIT);
                        }

                        //SI LA CONDICIÓN ACTUAL ES DEFAULT
                        if (CurrentState.MyState == SAiBaseState.AI_STATE.IDLE || CurrentState.MyState == SAiBaseState.AI_STATE.PATROL)
                        {
                            //SIGUE AL PLAYER
                            ChangeAiState(SAiBaseState.AI_STATE.FOLLOW_PLAYER);

                            // Love particles mark the switch from idle or patrol to following.
                            PlayLoveParticles();
                        }
                    }
                }
            }
            else
            {
                if (asset_fruit != null && Singleton.Instance.CharacterController.SameHeightABS(transform.position))
                {
                    if (Singleton.Instance.CharacterController.IsOnGround() && Singleton.Instance.CharacterController.IsPlayerOnAstarPath())
                    {
                        //Fruta del animal
                        //SI TIENE LA FRUTA EQUIPADA Y NO TIENE EL ESTADO ACTUAL
                        if (Singleton.Instance.CharacterManager.EquipManager.AssetEquipped == asset_fruit)
                        {
                            // If this switch to FLEE takes effect, the next check sees FLEE and
                            // the fruit approach is skipped.
                            if (character_controller.ActualSpeed > AnimalData.player_speed_to_flee)
                            {
                                ChangeAiState(SAiBaseState.AI_STATE.FLEE);
                            }

                            if (CurrentState.MyState != SAiBaseState.AI_STATE.FLEE)
                            {
                                //Va a por la fruta
                                ChangeAiState(SAiBaseState.AI_STATE.GO_PLAYER_FRUIT);
                            }
                        }
                        else
                        {
                            if (current_state.MyState != SAiBaseState.AI_STATE.PET)
                            {
                                if (character_controller.ActualSpeed > AnimalData.player_speed_to_flee)
                                {
                                    ChangeAiState(SAiBaseState.AI_STATE.FLEE);
                                }
                            }
                        }
                    }
                }
            }

        }
    }
    /// <summary>
    /// Adds this animal's side effects, then always defers to the base. In the first switch only
    /// PATROL, FLEE and EATING do anything. The second switch keeps the voice loop running only in
    /// IDLE, PATROL and FOLLOW_PLAYER and stops it in every other state.
    /// </summary>
    protected override void EnterState(SAiBaseState.AI_STATE _state)
    {
        switch (_state)
        {
            case SAiBaseState.AI_STATE.DEFAULT:
                break;
            case SAiBaseState.AI_STATE.IDLE:
                break;
            case SAiBaseState.AI_STATE.CHASE:
                break;
            case SAiBaseState.AI_STATE.PATROL:

                // The delayed hungry emoji is queued only on the player's current island. The flag
                // is set at once, so a second PATROL entry during the one-second delay queues
                // nothing more.
                if (GetComponentInParent<IslandGenerator>() != null && Singleton.Instance.CharacterManager.CurrentIsland == GetComponentInParent<IslandGenerator>().transform)
                {
                    if (!is_domesticated && is_feeding_mission && !is_show_hungry_emoji)
                    {
                        StartCoroutine(ShowEmojiWithDelay(1, food_emoji, true));
                        is_show_hungry_emoji = true;
                    }
                }

                break;
            case SAiBaseState.AI_STATE.BACKTOORIGIN:
                break;
            case SAiBaseState.AI_STATE.FLEE:
                // Replaces any hungry emoji with the scared one and posts the fear sound through
                // Wwise.
                ShowEmoji("Scared");
                is_show_hungry_emoji = false;
                AkSoundEngine.PostEvent(AnimalData.sound_fear_event, gameObject);
                break;
            case SAiBaseState.AI_STATE.OBSERVE:
                break;
            case SAiBaseState.AI_STATE.LOSE_CHASE:
                break;
            case SAiBaseState.AI_STATE.PATH_ERROR:
                break;
            case SAiBaseState.AI_STATE.POST_FLEE:
                break;
            case SAiBaseState.AI_STATE.GO_PLAYER_FRUIT:
                break;
            case SAiBaseState.AI_STATE.FOLLOW_PLAYER:
                break;
            case SAiBaseState.AI_STATE.GO_TO_PLATFORM:
                break;
            case SAiBaseState.AI_STATE.GO_TO_POINT_OF_INTEREST:
                break;
            case SAiBaseState.AI_STATE.EATING:
                eating_particle.PlayParticle();
                break;
            default:
                break;
        }


        switch (_state)
        {
            case SAiBaseState.AI_STATE.IDLE:
            case SAiBaseState.AI_STATE.PATROL:
            case SAiBaseState.AI_STATE.FOLLOW_PLAYER:
                {
                    // Stopping the previous routine first leaves a single voice loop when moving
                    // between sound states, for example from IDLE to PATROL.
                    if (rutine_sound != null)
                    {
                        StopCoroutine(rutine_sound);
                    }
                    rutine_sound = SoundRutine();
                    StartCoroutine(rutine_sound);
                    break;
                }


            default:
                {
                    if (rutine_sound != null)
                    {
                        StopCoroutine(rutine_sound);
                    }
                }
                break;
        }

        base.EnterState(_state);
    }

    /// <summary>
    /// After the delay, the emoji appears only if the current state object is still an
    /// SAIBasicPatrol, so a flee started in between suppresses it.
    /// </summary>
    IEnumerator ShowEmojiWithDelay(float _delay, string _s, bool _is_static = false)
    {
        yield return new WaitForSeconds(_delay);
        if (current_state is SAIBasicPatrol)
        {
            ShowEmoji(_s, _is_static);
        }
    }

    /// <summary>
    /// Feeding from the player domesticates the animal, removes the fruit, closes all UI and plays
    /// the love sound. Every feeding then enters EATING, refreshes the collider, may complete the
    /// island and may schedule a drop.
    /// </summary>
    public override void EatFruit(bool from_player)
    {
        HideEmoji();

        if (from_player)
        {
            IsDomesticated = true;
            Singleton.Instance.CharacterManager.EquipManager.UnequipObject();

            Singleton.Instance.UI_Manager.DeactivateAllUI();

            AkSoundEngine.PostEvent(AnimalData.sound_love_event, this.gameObject);

            // stat_feed lives in the persisted save data, so the achievement and analytics event
            // fire only on the first feeding from the player, even across loads.
            if (!animal_save_data.stat_feed)
            {
                animal_save_data.stat_feed = true;
                SAchievementsManager.Instance.FeedAnimal();
                Singleton.Instance.AnalyticsManager.SendCustomEvent("PetAnimal");
            }
        }


        ChangeAiState(SAiBaseState.AI_STATE.EATING);
        RefreshCollider();

        // Completing the island is followed by an autosave; without an SIslandLogic among the
        // parents, nothing happens.
        if (is_feeding_mission && feeding_completes_island)
        {
            if (GetComponentInParent<SIslandLogic>() != null)
            {
                GetComponentInParent<SIslandLogic>().CompleteIsland(false);

                Singleton.Instance.SaveManager.Autosave(true);

                Singleton.Instance.AnalyticsManager.SendCustomEventWithIslandInfo("SideMissionCompleted", transform, new Dictionary<string, object> { { "TypeMission", "Feed" } });
            }
        }

        // Random.Range with integers excludes 100, so values 0 to 39 give a 40 percent chance that
        // Shit runs one second later.
        if (Random.Range(0, 100) < 40)
        {
            Invoke("Shit", 1);
        }

        // An SUnlockAchievementBase on the movement object is unlocked on every feeding, not only
        // the first.
        if(BaseMovement.gameObject.GetComponent<SUnlockAchievementBase>() != null)
        {
            BaseMovement.gameObject.GetComponent<SUnlockAchievementBase>().UnlockAchievement();
        }
    }

    /// <summary>
    /// First tries feeding: with the fruit equipped, matching height, grounded and on the A* path,
    /// a go-to-fruit animal that CanBeFed is sent to the fruit. A wild animal stops there. A
    /// domesticated one falls back to opening the hold-to-pet button, provided petting is allowed,
    /// the animal is not fleeing, the player's hands are empty, the state is not POLAROID and the
    /// player is grounded at the same height.
    /// </summary>
    void InteractPressed()
    {
        if (!IsDomesticated)
        {
            if (PlayerHasFruitEquipped())
            {
                if (Singleton.Instance.CharacterController.SameHeightABS(transform.position))
                {
                    if (Singleton.Instance.CharacterController.IsOnGround())
                    {
                        if (Singleton.Instance.CharacterController.IsPlayerOnAstarPath())
                        {
                            if (CurrentState.MyState == SAiBaseState.AI_STATE.GO_PLAYER_FRUIT && GetComponent<SAiBaseGoPlayerFruit>().CanBeFed)
                            {
                                GetComponent<SAiBaseGoPlayerFruit>().GoToFruitPlayerPosition();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Unlike the wild branch, a failure of any of these conditions leads to the petting
            // checks below.
            if (PlayerHasFruitEquipped() && Singleton.Instance.CharacterController.SameHeightABS(transform.position) && Singleton.Instance.CharacterController.IsOnGround() && Singleton.Instance.CharacterController.IsPlayerOnAstarPath())
            {
                if (CurrentState.MyState == SAiBaseState.AI_STATE.GO_PLAYER_FRUIT && GetComponent<SAiBaseGoPlayerFruit>().CanBeFed)
                {
                    GetComponent<SAiBaseGoPlayerFruit>().GoToFruitPlayerPosition();
                }
            }
            else
            {
                if (CanPetAnimal)
                {
                    if (CurrentState.MyState != SAiBaseState.AI_STATE.FLEE)
                    {
                        if (Singleton.Instance.CharacterManager.EquipManager.AssetEquipped == null && (Singleton.Instance.CharacterManager.EquipManager.EquippedSpecialGo == null && Singleton.Instance.CharacterManager.EquipManager.EquippedGo == null))
                        {
                            if (Singleton.Instance.CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.POLAROID)
                            {
                                if (Singleton.Instance.CharacterController.IsOnGround())
                                {
                                    if (Singleton.Instance.CharacterController.SameHeightABS(transform.position))
                                    {
                                        Singleton.Instance.UI_Manager.SetVisibleInteract(true, TYPE_UI_INTERACT.PET);
                                        // Movement stays blocked while the button fills; the
                                        // success callback and the release callback both unblock
                                        // it.
                                        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
                                        Singleton.Instance.UI_Manager.ShowFilledButton(FillPetSuceed, ReleasePlayerMovementFromFill);
                                    }
                                }
                            }

                        }

                    }
                }
            }
        }

    }

    void ReleasePlayerMovementFromFill()
    {
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
    }
    /// <summary>
    /// Endless loop that posts the voice event every one to three seconds when the character is
    /// near enough. It ends only when EnterState stops it or Unity stops this behaviour's
    /// coroutines.
    /// </summary>
    IEnumerator SoundRutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1f, 3f));
            SAudioManager.CheckIfCharacterIsNearEnough(AnimalData.sound_voice_event, gameObject);

        }
    }
    /// <summary>
    /// Rechecks empty hands, the non-POLAROID state and grounding, since they may have changed
    /// while the button filled. If any check fails, movement is still released but the animal is
    /// not petted.
    /// </summary>
    void FillPetSuceed()
    {
        ReleasePlayerMovementFromFill();

        if (Singleton.Instance.CharacterManager.EquipManager.AssetEquipped == null && (Singleton.Instance.CharacterManager.EquipManager.EquippedSpecialGo == null && Singleton.Instance.CharacterManager.EquipManager.EquippedGo == null))
        {
            if (Singleton.Instance.CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.POLAROID)
            {
                if (Singleton.Instance.CharacterController.IsOnGround())
                {
                    ChangeAiState(SAiBaseState.AI_STATE.PET);
                }
            }
        }
    }

    bool PlayerHasFruitEquipped()
    {
        if (Singleton.Instance.CharacterManager.EquipManager.AssetEquipped == asset_fruit)
        {
            return true;
        }
        return false;
    }
    public void PlayLoveParticles()
    {
        love_particle.PlayParticle(true);
    }

    /// <summary>
    /// Only SHITTER animals with a prefab assigned drop anything. It spawns at the first child's
    /// position with a forward impulse of 0.05.
    /// </summary>
    void Shit()
    {
        if (AnimalData.animal_type == SAnimalData.ANIMALTYPE.SHITTER)
        {
            if (shit_go != null)
            {
                GameObject gb = Instantiate(shit_go);
                gb.transform.position = transform.GetChild(0).position;
                gb.GetComponent<Rigidbody>().AddForce(transform.GetChild(0).forward * .05f, ForceMode.Impulse);
            }
        }

    }

    /// <summary>
    /// Disables and re-enables the first collider under the parent, inactive ones included, after
    /// the state switch to EATING.
    /// </summary>
    void RefreshCollider()
    {
        Collider col = transform.parent.GetComponentInChildren<Collider>(true);

        if (col != null)
        {
            col.enabled = false;
            col.enabled = true;
        }

    }
    /// <summary>
    /// When draw_debug is on, also pushes max_range into the detection component and draws the
    /// petting distance as a faint white sphere around the animal.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (draw_debug)
        {
            if (AnimalData != null)
            {
                transform.parent.GetComponentInChildren<SAIPlayerDetection>().RangePlayer = AnimalData.max_range;
            }
            Color c = Color.white;
            c.a = .2f;
            Gizmos.color = c;
            Gizmos.DrawWireSphere(transform.position, AnimalData.distance_to_pet);
        }
    }



    /// <summary>
    /// Returns the live save object, so SaveElement writes into the same instance whose stat_feed
    /// EatFruit updates.
    /// </summary>
    public SBaseSaveData DataToSave
    {
        get
        {
            return animal_save_data;
        }
    }


    [SerializeField]
    protected SAnimalSaveData animal_save_data = new SAnimalSaveData();

    public bool CanBeModified { get => can_be_modified; set => can_be_modified = value; }

    bool can_be_modified = true;

    /// <summary>
    /// Copies the domestication flag into the save data and lets it record the transform;
    /// together-mission animals are neither saved nor loaded.
    /// </summary>
    public void SaveElement()
    {
        if (!is_together_mission)
        {
            SAnimalSaveData animal_save_data = (SAnimalSaveData)DataToSave;

            animal_save_data.is_domesticated = is_domesticated;
            animal_save_data.PrepareToSave(transform);
        }

    }

    /// <summary>
    /// Replaces the whole save object with the one stored under this object's SGUID, restoring both
    /// domestication and stat_feed. Without an SGUID nothing loads, and a missing entry only logs
    /// an error.
    /// </summary>
    public void LoadElement()
    {
        if (!is_together_mission)
        {
            if (GetComponent<SGUID>() != null)
            {
                SAnimalSaveData loaded_save_data = (SAnimalSaveData)Singleton.Instance.ActualArchipelago.GetSaveDataFromGUID(GetComponent<SGUID>().GUID);

                if (loaded_save_data != null)
                {
                    animal_save_data = loaded_save_data;
                    is_domesticated = animal_save_data.is_domesticated;
                }
                else
                {
                    Debug.LogError("Animal save data is null in object " + transform.name + " island " + GetComponentInParent<IslandGenerator>().name);
                }
            }
        }
    }
}

/// <summary>
/// Persisted per-animal state: whether the animal is domesticated and whether the one-time feed
/// reward has been given.
/// </summary>
[System.Serializable]
public class SAnimalSaveData : SBaseSaveData
{
    public bool is_domesticated = false;
    public bool stat_feed = false;
}
