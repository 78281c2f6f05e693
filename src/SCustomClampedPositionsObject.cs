using UnityEngine;
using System.Collections.Generic;

// Base class for generating positions in any GameObject you want without worrying about creating it.
public class SCustomClampedPositionsObject : MonoBehaviour, SICustomClampedPositions 
{
    // Used to know the part of an island this objects are.
    IslandGenerator parent_island;

    /// <summary>
    /// Set true by CalculatePositions so the list is built once and never rebuilt.
    /// </summary>
    protected bool points_calculated = false;
    /// <summary>
    /// Tracks whether the points are registered, so add and remove each run once per island change.
    /// </summary>
    protected bool is_inside_island = false;

    /// <summary>
    /// Callers get this list itself, not a copy.
    /// </summary>
    protected List<SClampedPosition> list_custom_clamped_positions = new List<SClampedPosition>();

    [SerializeField] protected bool is_island_dependant = true;
    /// <summary>
    /// Priority given to every point this object makes.
    /// </summary>
    [SerializeField] protected int priority = 9;
    /// <summary>
    /// Moves child points half a unit down.
    /// </summary>
    protected Vector3 vector_offset = new Vector3(0.0f, -0.5f, 0.0f);


    // This is the important function for this class. Other objects can ask what points are valid for them
    public List<SClampedPosition> ReturnCustomClampedPositions()
    {
        return list_custom_clamped_positions;
    }

	// Use this for initialization
	public virtual void Start () 
    {
        parent_island = GetComponentInParent<IslandGenerator>();
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(ManageClampedPositions);
	}

    // Add a CustomClampedPositionsObject to the SingletonManager.
    public virtual void AddClampedPositions()
    {
        Singleton.Instance.CustomClampedPositions.AddInterfaceToCustom(this);
    }

    // Remove a CustomClampedPositionsObject to the SingletonManager.
    public virtual void RemoveClampedPositions()
    {
        Singleton.Instance.CustomClampedPositions.RemoveInterface(this);
    }

    // Add or Remove points depending on the current Island the player is.
    public virtual void ManageClampedPositions()
    {
        if (parent_island != null)
        {
            // Registers when the player reaches the parent island and deregisters when they leave
            // it.
            if (parent_island.transform == Singleton.Instance.CharacterManager.CurrentIsland && !is_inside_island)
            {
                // Points are calculated lazily on the first visit.
                if (!points_calculated)
                {
                    CalculatePositions();
                }
                AddClampedPositions();
                is_inside_island = true;
            }
            else if (is_inside_island)
            {
                RemoveClampedPositions();
                is_inside_island = false;
            }
        }
    }

    // Everyone inheriting from this class can override this function to do something different.
    public virtual void CalculatePositions()
    {
        points_calculated = true;

        for (int i = 0; i < transform.childCount; i++)
        {
            SClampedPosition clamped = new SClampedPosition(transform.GetChild(i).position + vector_offset, transform.rotation, priority, false);
            list_custom_clamped_positions.Add(clamped);
        }

        if (is_island_dependant)
        {
            parent_island = GetComponentInParent<IslandGenerator>();
        }
    }

}
