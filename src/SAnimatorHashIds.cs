/*
 * Turns animator parameter names into integer hashes once, in Awake, and keeps them in properties
 * so other components can set parameters by hash instead of by string. It also maps each layer
 * name of the Animator on the same GameObject to its layer index in dic_animator_layers.
 * Everything is filled in Awake, so readers such as SAnimatorManager must use these values from
 * Start or later. The suffix of a property name hints at the parameter's type, but the hash
 * carries no type. Only the string passed to StringToHash has to match the controller's parameter
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SAnimatorHashIds : MonoBehaviour {

	private Animator animator;

	/// <summary>
	/// Holds one entry per layer, filled in Awake. Add throws ArgumentException on a repeated layer
	/// name, and looking up an unknown name throws KeyNotFoundException.
	/// </summary>
	public Dictionary<string, int> dic_animator_layers= new Dictionary<string, int>();

	#region GETTERS

	/// <summary>
	/// Each property holds an Animator.StringToHash value set in Awake. Before Awake runs, it reads
	/// 0.
	/// </summary>
	public int speed_input_float{get;set;}

	public int walk_speed_float{get;set;}

	public int midrun_speed_float{get;set;}

	public int run_speed_float{get;set;}

	public int crouch_speed_float{get;set;}

	public int crouch_bool{get;set;}

	public int ididle_variation_int{get;set;}

	public int ididle_float{get;set;}

	public int variatingidle_bool{get;set;}

	public int equipped_bool{get;set;}

	public int pet_shitter_trigger{get;set;}

	public int pet_owl_trigger{get;set;}

	public int strafe_direction_int{get;set;}

	public int strafe_moving_bool{get;set;}

	public int low_climb_trigger{get;set;}

	public int high_climb_trigger{get;set;}

	public int fall_bool{get;set;}

	public int swim_bool{get;set;}

	public int swim_boost_bool{get;set;}

	public int climb_ladder_bool{get;set;}

	public int push_bool{get;set;}

	public int push_speed_float{get;set;}

	public int heavy_object_equip_bool{get;set;}

	public int show_gem_bool{get;set;}

	public int push_backward_bool{get;set;}

	public int sit_down_bool{get;set;}

	public int sit_down_mirrored_bool{get;set;}

	public int sit_down_player_looking{get;set;}

	public int sit_down_player_getting_closer{get;set;}

	public int sit_down_mirror_looking{get;set;}

	public int sit_down_mirror_getting_closer{get;set;}

	public int talking_guardians{get;set;}

	public int talking_totem{get;set;}

	public int use_mechanism{get;set;}

	public int pull_teleport_bool{get;set;}

	public int parachute_bool{get;set;}

	public int play_guitar_bool{get;set;}

	public int give_fruit_bool{get;set;}

	public int feed_animal_bool{get;set;}

	public int swinging_bool{get;set;}

	public int swing_forward_bool{get;set;}

	public int ring_bell_bool{get;set;}

	public int drink_font_bool{get;set;}

	public int jump_water_bool{get;set;}

	public int energy_stick_cinematic_start{get;set;}

	public int energy_stick_cinematic_look_up{get;set;}

	public int energy_stick_cinematic_blind{get;set;}

	public int energy_stick_cinematic_end{get;set;}

	public int meditation_bool{get;set;}

	public int sky_bool{get;set;}

	public int sky_point_bool{get;set;}

	public int ghost_birth_cinematic{get;set;}

	public int look_at_totem_scared{get;set;}

	public int walk_to_totem_scared{get;set;}

	public int anim_beam_lighthouse{get;set;}

	public int energy_stick_placement_cinematic_start{get;set;}

	public int energy_stick_placement_astonished{get;set;}

	public int wave_bool{get;set;}

	public int touch{get;set;}

	public int touch_mirror{get;set;}

	public int start_birth_last_totem{get;set;}

	public int touch_fish{get;set;}

	public int inquisition_astonished{get;set;}

	#endregion GETTERS

	void Awake(){
		// The Animator is looked up on this same GameObject only, not on its children or parents.
		if (GetComponent<Animator>() != null) {
			animator = GetComponent<Animator>();
		}

		// Layer indices run from 0, the base layer, to layerCount - 1. For a controller with
		// layers Base, Arms and Face this stores Base→0, Arms→1 and Face→2.
		for(int i = 0; i < animator.layerCount; ++i){
			dic_animator_layers.Add(animator.GetLayerName(i),i);
		}

		// StringToHash always gives the same int for the same string, so these values can stand in
		// for the names in SetFloat, SetBool, SetInteger and SetTrigger. A misspelled name still
		// hashes without error, but it matches no parameter.
		speed_input_float = Animator.StringToHash ("SpeedInput");
		walk_speed_float = Animator.StringToHash ("WalkSpeed");
		midrun_speed_float = Animator.StringToHash ("MidRunSpeed");
		run_speed_float = Animator.StringToHash ("RunSpeed");
		crouch_speed_float = Animator.StringToHash ("CrouchSpeed");
		crouch_bool = Animator.StringToHash ("Crouch");
		ididle_variation_int = Animator.StringToHash ("IDIdleVariation");
		ididle_float = Animator.StringToHash ("IDIdle");
		variatingidle_bool = Animator.StringToHash ("VariatingIdle");
		equipped_bool = Animator.StringToHash ("Equipped");
		pet_shitter_trigger = Animator.StringToHash ("PetShitter");
		pet_owl_trigger = Animator.StringToHash ("PetOwl");
		strafe_direction_int = Animator.StringToHash ("StrafeDirection");
		strafe_moving_bool = Animator.StringToHash ("StrafeMoving");
		low_climb_trigger = Animator.StringToHash ("LowClimb");
		high_climb_trigger = Animator.StringToHash ("HighClimb");
		fall_bool = Animator.StringToHash ("Fall");
		swim_bool = Animator.StringToHash ("Swim");
		swim_boost_bool = Animator.StringToHash ("SwimBoost");
		climb_ladder_bool = Animator.StringToHash ("ClimbLadder");
		push_bool = Animator.StringToHash ("Push");
		push_speed_float = Animator.StringToHash ("PushSpeed");
		heavy_object_equip_bool = Animator.StringToHash ("HeavyObjectEquip");
		show_gem_bool = Animator.StringToHash ("ShowGem");
		push_backward_bool = Animator.StringToHash ("PushBackward");
		sit_down_bool = Animator.StringToHash ("SitDown");
		sit_down_mirrored_bool = Animator.StringToHash ("SitDownMirrored");
		// These four sit-down properties map to names without a SitDown prefix. The string, not
		// the property name, is what must match the controller.
		sit_down_player_looking = Animator.StringToHash ("PlayerLooking");
		sit_down_player_getting_closer = Animator.StringToHash ("PlayerGettingCloser");
		sit_down_mirror_looking = Animator.StringToHash ("MirrorLooking");
		sit_down_mirror_getting_closer = Animator.StringToHash ("MirrorGettingCloser");
		talking_guardians = Animator.StringToHash ("TalkingGuardians");
		talking_totem = Animator.StringToHash ("TalkingTotem");
		use_mechanism = Animator.StringToHash ("UseMechanism");
		pull_teleport_bool = Animator.StringToHash ("PullTeleport");
		parachute_bool = Animator.StringToHash ("Parachute");
		play_guitar_bool = Animator.StringToHash ("PlayGuitar");
		// The property and parameter names differ here and in a few later lines, such as
		// ScaredWalkToTotem and StartBirthPose.
		give_fruit_bool = Animator.StringToHash ("GiveFruitGhost");
		feed_animal_bool = Animator.StringToHash ("FeedAnimal");
		swinging_bool = Animator.StringToHash ("Swinging");
		swing_forward_bool = Animator.StringToHash ("SwingForward");
		ring_bell_bool = Animator.StringToHash ("RingBell");
		drink_font_bool = Animator.StringToHash ("DrinkFont");
		jump_water_bool = Animator.StringToHash ("JumpWater");
		energy_stick_cinematic_start = Animator.StringToHash ("EnergyStickCinematicStart");
		energy_stick_cinematic_look_up = Animator.StringToHash ("EnergyStickCinematicLookUp");
		energy_stick_cinematic_blind = Animator.StringToHash ("EnergyStickCinematicBlind");
		energy_stick_cinematic_end = Animator.StringToHash ("EnergyStickCinematicEnd");
		meditation_bool = Animator.StringToHash ("Meditation");
		sky_bool = Animator.StringToHash ("Sky");
		sky_point_bool = Animator.StringToHash ("SkyPoint");
		ghost_birth_cinematic = Animator.StringToHash ("GhostBirthCinematicStart");
		look_at_totem_scared = Animator.StringToHash ("LookAtTotemScared");
		walk_to_totem_scared = Animator.StringToHash ("ScaredWalkToTotem");
		energy_stick_placement_cinematic_start = Animator.StringToHash ("EnergyStickPlacementCinematicStart");
		energy_stick_placement_astonished = Animator.StringToHash ("EnergyStickPlacementAstonished");
		wave_bool = Animator.StringToHash ("Wave");
		touch = Animator.StringToHash ("Touch");
		touch_mirror = Animator.StringToHash ("MirrorTouch");
		start_birth_last_totem = Animator.StringToHash ("StartBirthPose");
		touch_fish = Animator.StringToHash ("TouchFish");
		inquisition_astonished = Animator.StringToHash ("InquisitionAstonished");
	}

}
