/*
 * State that walks the animal to an object handed over through SetPointToGo. On arrival it runs
 * that object's logic and, for food, asks the animal logic to eat. Leaving stops any wait routine,
 * marks the object as interactable again, and clears the detection focus flag.
 */
using UnityEngine;
using System.Collections;

public class SAiBaseGoToPOI : SAiBaseState
{
    GameObject object_of_interest;
    Vector3 pos_to_go;
    IEnumerator wait_routine;

    public SAiBaseGoToPOI()
    {
    }

    public override SAiBaseState.AI_STATE MyState
    {
        get
        {
            return SAiBaseState.AI_STATE.GO_TO_POINT_OF_INTEREST;
        }
    }
    void Start()
    {
    }

    void Update()
    {
    }
    public override void EnterState()
    {
        base.EnterState();
    }
    public override void ExitState()
    {
        base.ExitState();
        if (wait_routine != null)
        {

            StopCoroutine(wait_routine);
        }
        if (object_of_interest != null)
        {
            // This re-enables the object for AI use when the animal leaves, whether or not it ever
            // arrived.
            object_of_interest.GetComponent<SAIObjectOfInterestBase>().AiInteractable = true;
        }
        basic_logic.object_detection.focused_on_something = false;
    }
    void GoToPlatform()
    {
        if (object_of_interest != null)
        {
            pos_to_go = object_of_interest.transform.position;
            // GoToPlatform only moves when a target is set, so this callback always follows a
            // non-null target.
            basic_logic.BaseMovement.GoToPosition(pos_to_go, MovementFinished);
        }
    }
    void MovementFinished()
    {
        basic_logic.BaseMovement.StopMoving();
        object_of_interest.GetComponent<SAIObjectOfInterestBase>().ObjectLogic();
        if (object_of_interest.GetComponent<SAIObjectOfInterestBase>() is SAIObjectOfInterestFood)
        {
            // Passing false marks the food as not coming from the player.
            basic_logic.EatFruit(false);
        }


    }
    public void SetPointToGo(GameObject _platform)
    {
        object_of_interest = _platform;
        GoToPlatform();
    }
}
