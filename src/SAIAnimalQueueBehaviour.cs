/*
 * Links domesticated animals into a chain behind the player. Joining reads the last animal in the
 * shared queue list, targets it for the follow state, and registers itself as that animal's
 * follower before appending itself. Leaving clears both links, sends any follower to IDLE or
 * PATROL, and removes itself from the shared list. Start must have cached the animal component
 * before either call.
 */
using UnityEngine;
using System.Collections.Generic;
public class SAIAnimalQueueBehaviour : MonoBehaviour {

    SAIBasicAnimal animal_infront;
    SAIBasicAnimal animal_behind;



    SAIBasicAnimal animal_logic;

    public SAIBasicAnimal AnimalInfront
    {
        get
        {
            return animal_infront;
        }
        set
        {
            animal_infront = value;
        }
    }
    public SAIBasicAnimal AnimalBehind
    {
        get
        {
            return animal_behind;
        }
        set
        {
            animal_behind = value;
        }
    }
    public bool InQueue
    {
        get;
        set;
    }
    void Start()
    {
        animal_logic = GetComponent<SAIBasicAnimal>();
    }
    public void StopFollowing()
    {
        InQueue = false;

        // Random.Range with integer bounds excludes the maximum, so this yields 0 or 1 with even
        // odds.
        if (Random.Range(0, 2) == 0)
        {
            if (animal_behind != null)
            {
                animal_behind.ChangeAiState(SAiBaseState.AI_STATE.IDLE);
            }
        }
        else
        {
            if (animal_behind != null)
            {
               animal_behind.ChangeAiState(SAiBaseState.AI_STATE.PATROL);
            }
        }

        animal_infront = null;
        animal_behind = null;

        Singleton.Instance.AnimalGroupManager.animal_queue.Remove(animal_logic);
    }
    public void JoinQueue()
    {

       if(animal_logic.IsDomesticated)
        {
            InQueue = true;
         
         
            
            // Reading Count - 1 requires at least one animal already in the shared list; an empty
            // list throws here.
            animal_infront = Singleton.Instance.AnimalGroupManager.animal_queue[Singleton.Instance.AnimalGroupManager.animal_queue.Count - 1];
            animal_logic.GetComponent<SAiBaseFollowPlayer>().SetTarget(animal_infront.transform);
            animal_logic.ChangeAiState(SAiBaseState.AI_STATE.FOLLOW_PLAYER);


            // The back-link lets the animal in front release this one when it stops following.
            animal_infront.GetComponent<SAIAnimalQueueBehaviour>().AnimalBehind =  animal_logic;
            
            // Appending after linking makes this animal the new tail that the next joiner will
            // follow.
            Singleton.Instance.AnimalGroupManager.animal_queue.Add(animal_logic);

        }
    }
}
