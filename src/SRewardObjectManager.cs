/*
 * Shows a received item. ShowGivenItem clones the item above the giver, can add its asset to the
 * inventory, plays a sound and starts MoveObjectGiven. That coroutine flies the clone to a point
 * above the player, switches off its particles, triggers its fade and destroys it. One reward
 * shows at a time, and a new one replaces the previous.
 */
using UnityEngine;
using System.Collections;

public class SRewardObjectManager : MonoBehaviour
{

	/// <summary>
	/// Kept as an IEnumerator so the same instance can be passed to StopCoroutine when the next
	/// reward arrives.
	/// </summary>
	System.Collections.IEnumerator give_object_routine;
	GameObject given_object;

    [ SerializeField ]
    private float height_of_reward = 2f;

    [ SerializeField ]
    private float anim_time = 2f;
	private void Awake()
	{
		Singleton.Instance.RewardObjectManager = this;
	}

	public void ShowGivenItem(GameObject _go_to_give, ObjectAsset _asset, Transform __giver_transform, bool _show_reward_directly_over_player = false, float _y_offset = 0, string _custom_name_sound_event = "", bool _add_to_inventory = true)
	{
		// The sound below plays even when _go_to_give is null. It uses _custom_name_sound_event if
		// set and "EReceiveObject" otherwise. The inventory add needs both an asset and
		// _add_to_inventory.
		if (_go_to_give != null)
		{
			GameObject go = GameObject.Instantiate(_go_to_give, __giver_transform.position + Vector3.up * 2f, Quaternion.identity);

			if (_asset != null)
			{
				if (_add_to_inventory)
				{
					Singleton.Instance.InventoryManager.AddObjectToInventory(_asset.obj);
				}
			}

			// Stopping the previous routine also removes its object, since the routine's own
			// Destroy only runs at its end.
			if (give_object_routine != null)
			{
				StopCoroutine(give_object_routine);
				if (given_object != null)
					Destroy(given_object);
			}
			give_object_routine = null;
			given_object = go;
			give_object_routine = MoveObjectGiven(go, __giver_transform, _show_reward_directly_over_player, _y_offset);
			StartCoroutine(give_object_routine);
		}

		if (!string.IsNullOrEmpty(_custom_name_sound_event))
			AkSoundEngine.PostEvent(_custom_name_sound_event, Singleton.Instance.CharacterController.gameObject);
		else
			AkSoundEngine.PostEvent("EReceiveObject", Singleton.Instance.CharacterController.gameObject);
	}


	IEnumerator MoveObjectGiven(GameObject _go, Transform _giver_transform, bool _reward_over_player = false, float _y_offset = 0)
	{
		// _y_offset shifts the start along the giver-to-player direction, not vertically.
		Vector3 start_pos = _go.transform.position + (Singleton.Instance.CharacterController.transform.position - _giver_transform.position).normalized * _y_offset;
		Vector3 target_pos = Singleton.Instance.CharacterController.transform.position + Vector3.up * height_of_reward;
		float time_passed = 0f;

		ParticleSystem[] particle_list = _go.GetComponentsInChildren<ParticleSystem>();

		while (true)
		{
			// The target is recomputed every frame so the object follows the moving player, one
			// unit higher while parachuting.
			if (Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.PARACHUTE)
			{
				target_pos = Singleton.Instance.CharacterController.transform.position + Vector3.up * (height_of_reward + 1f);
			}else
			{
				target_pos = Singleton.Instance.CharacterController.transform.position + Vector3.up * height_of_reward;
			}
			// time_passed grows by deltaTime / anim_time. With anim_time 2, the Lerp reaches the
			// target after 2 s. Once the value passes 2, at 4 s, the particles turn off and
			// Disappear is set each frame. Past 2.5, at 5 s, the object is destroyed.
			time_passed += Time.deltaTime / anim_time;

			if (_reward_over_player)
			{
				_go.transform.position = target_pos;
			}else
			{
				_go.transform.position = Vector3.Lerp(start_pos, target_pos, time_passed);
			}
			

			yield return null;
			if (time_passed > anim_time)
			{
				for(int i = 0; i < particle_list.Length; i++)
				{
					particle_list[i].gameObject.SetActive(false);	//para las partículas de la animación del objeto
				}
				if(_go.GetComponent<Animator>() != null && !_reward_over_player)
				{
					_go.GetComponent<Animator>().SetTrigger("Disappear");
				}
				
				if (time_passed > anim_time + 0.5f)
				{
					Destroy(_go);
					break;
				}
			}
		}
	}
}
