/*
 * Gathers an island's boxes, hides them, and later brings them back either by spawning one star
 * above each box or by showing them directly. DoNotLaunch records that stars were spawned, and
 * SIslandLogic saves and restores it. ForceLaunch blocks the automatic StarFall. PostReset gathers
 * and hides the boxes again, then replays the stars or shows the boxes.
 */
using UnityEngine;

/// <summary>
/// Hides an island's boxes and reveals them with falling stars on the surface sea.
/// Elsewhere it shows them at once.
/// </summary>
public class SStarfallIslandBehaviour : MonoBehaviour, IResetObject 
{
    public bool DoNotLaunch { get; set; }
    public bool ForceLaunch { get; set; }
    [SerializeField]
    private SBaseBox[] boxes_on_island = null;
    private GameObject star_particle_system = null;

    void Awake()
    {
        // The star prefab is loaded once, and every spawned copy must carry an SStarBehaviour.
        star_particle_system = Resources.Load("Particles/falling_star_system") as GameObject ;
    }

	void Start () 
    {
        if (Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.SURFACE_SEA)
        {
            // On the surface the boxes are collected only after all islands load, and stars fall when
            // the player reaches this island. Priority 9: before a saved game loads (priority 10), whose
            // ForceShowBoxesFromLoad shows the boxes again if their stars had fallen.
            Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(InitializeStarFallLogic, 9);
            Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(StarFall);
        }
        else
        {
            // Off the surface, the boxes are gathered and shown at once, without stars.
            InitializeStarFallLogic();
            ShowBoxes();
        }
	}

    /// <summary>
    /// Runs on every current-island change, but spawns stars only for this island and only once,
    /// since DoNotLaunch is set afterwards.
    /// </summary>
    public void StarFall()
    {
        if(ForceLaunch)
        {
            return;
        }


        if (Singleton.Instance.CharacterManager.CurrentIsland != transform)
        {
            return;
        }

        if (DoNotLaunch)
            return;


        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            // The flag is set inside the loop, so with no boxes it stays false and a later call
            // can try again.
            DoNotLaunch = true;
            GameObject star_particle = Instantiate(star_particle_system);
            star_particle.GetComponent<SStarBehaviour>().BoxToActivate = boxes_on_island[i].gameObject;
            star_particle.transform.position = boxes_on_island[i].transform.position + Vector3.up * 20;
        }
    }

    /// <summary>
    /// Skips the island and ForceLaunch checks and lets the caller choose the spawn height.
    /// </summary>
    public void ForceStarFall(float _height = 20)
    {
        if (DoNotLaunch)
            return;


        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            DoNotLaunch = true;
            GameObject star_particle = Instantiate(star_particle_system);
            star_particle.GetComponent<SStarBehaviour>().BoxToActivate = boxes_on_island[i].gameObject;
            star_particle.transform.position = boxes_on_island[i].transform.position + Vector3.up * _height;
        }
    }

    /// <summary>
    /// Ignores DoNotLaunch, so stars spawn again after a reset.
    /// </summary>
    public void ResetStarFall()
    {
        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            DoNotLaunch = true;
            GameObject star_particle = Instantiate(star_particle_system);
            star_particle.GetComponent<SStarBehaviour>().BoxToActivate = boxes_on_island[i].gameObject;
            star_particle.transform.position = boxes_on_island[i].transform.position + Vector3.up * 20;
        }
    }

    public void ShowBoxes()
    {
        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            // The Animator is removed first, so boxes shown here skip the Scale animation.
            Destroy(boxes_on_island[i].gameObject.GetComponent<Animator>());
            boxes_on_island[i].ActivateFromStarfall();
            boxes_on_island[i].GetComponent<BoxCollider>().enabled = true;
        }
    }

    public void ForceShowBoxesFromLoad()
    {
        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            Destroy(boxes_on_island[i].gameObject.GetComponent<Animator>());
            boxes_on_island[i].ActivateFromStarfall();
            boxes_on_island[i].GetComponent<BoxCollider>().enabled = true;

            // Also restores full scale for boxes revealed from a save.
            boxes_on_island[i].transform.localScale = Vector3.one;
        }
    }


    public void HideBoxes()
    {
        for(int i = 0; i < boxes_on_island.Length; i++)
        {
            boxes_on_island[i].gameObject.SetActive(false);
        }
    }

    private void InitializeStarFallLogic()
    {
        IslandGenerator island_generator = GetComponent<IslandGenerator>();
        if(island_generator != null)
        {
            // Without includeInactive, only boxes active at this moment are collected, so boxes
            // already hidden are left out.
            boxes_on_island = island_generator.parent_custom_objects.GetComponentsInChildren<SBaseBox>();
        }
        else
        {
            boxes_on_island = GetComponentsInChildren<SBaseBox>();
        }

        for (int i = 0; i < boxes_on_island.Length; i++)
        {
            // Every collected box starts hidden until stars or ShowBoxes reveal it.
            boxes_on_island[i].gameObject.SetActive(false);
        }
    }

    public void PreReset()
    {
    }
    public void Reset()
    {
    }
    /// <summary>
    /// After a reset the boxes are hidden again. On the surface they fall again only if the stars had
    /// already launched.
    /// </summary>
    public void PostReset()
    {
        InitializeStarFallLogic();
        if (Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.SURFACE_SEA)
        {
            if (DoNotLaunch)
            {
                ResetStarFall();
            }
        }
        else
        {
            ShowBoxes();
        }
    }
}
