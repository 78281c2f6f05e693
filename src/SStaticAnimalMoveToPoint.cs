/*
 * Reacts by asking the parent's A* Seeker for a path from the current position to point_to_move,
 * handing the result to SAIBaseMovement.OnSimplePathComplete. Start caches both parent components,
 * so DoAnimalBehaviour must run after Start. The moving flag is raised when a path is requested,
 * and while it is set Update calls Movement.
 */
using UnityEngine;

public class SStaticAnimalMoveToPoint : SStaticAnimalBehaviour
{
    public Transform point_to_move;

    SAIBaseMovement ai_movement;
    Pathfinding.Seeker movement_seeker;

    bool moving = false;

    private void Start()
    {
        ai_movement = GetComponentInParent<SAIBaseMovement>();
        movement_seeker = GetComponentInParent<Pathfinding.Seeker>();

        // A missing target only logs here; MoveAnimal then requests no path.
        if (point_to_move == null)
        {
            Debug.LogError("No Point To Move added on " + transform.name);
        }
    }
    void Update()
    {
        if (moving)
        {
            Movement();
        }
    }

    public override void DoAnimalBehaviour()
    {
        base.DoAnimalBehaviour();
        MoveAnimal();
    }

    void MoveAnimal()
    {
        if (point_to_move != null)
        {
            Debug.Log("Move Animal");

            moving = true;
            movement_seeker.StartPath(transform.position, point_to_move.position, ai_movement.OnSimplePathComplete);
        }
    }
    void Movement()
    {
        if (point_to_move != null)
        {
        }
    }

    void OnTargetReached()
    {
        moving = false;
        Debug.Log("Reached Target.");
    }
}
