using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Class that controls the general progression of the game
/// </summary>
public class SGameManager : MonoBehaviour {



	public GAME_STATE initial_game_state;

    public List<Transform> list_reset_points = new List<Transform>();

    [SerializeField]
    private Transform pos_to_reset_dead = null;
    public Transform PositionResetDead
    {
        get
        {
            return pos_to_reset_dead;
        }
        set
        {
            pos_to_reset_dead = value;
        }
    }



    private bool initialized=false;

    private bool has_to_wait_emerge = false;

    private bool has_to_load;




    public void Awake()
    {
        // Set singleton instance
        Singleton.Instance.GameManager = this;
        
        has_to_load = Singleton.Instance.HasToLoad;
        
    }


    public void Start () {

        // Reset points are gathered once at Start; points tagged later are not seen.
        GameObject[] rezet_points = GameObject.FindGameObjectsWithTag("ResetPlayerPosition");

        for (int i = 0; i < rezet_points.Length; i++)
        {
            list_reset_points.Add(rezet_points[i].transform);
        }

        if(!has_to_load)
        {
            // When loading a save, no listener is added, so loading is not finished here on island
            // creation.
            Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(AllIslandsCreated,3);
        }
    }


    /// <summary>
    /// Tell the game manager that you will wait for all the islands to play their Emerge animation
    /// </summary>
    public void HasToWaitForEmerge()
    {
        has_to_wait_emerge = true;
        Singleton.Instance.IslandsManager.OnAllIslandsEmerged.AddListener(AllIslandsEmerged);
    }

    private void AllIslandsEmerged()
    {
        // Loading ends on emerge only if HasToWaitForEmerge was called and the game is still in
        // LOADING.
        if (Singleton.Instance.LoadingScreenManager != null && Singleton.Instance.StateMachine.actual_state == GAME_STATE.LOADING && has_to_wait_emerge)
        {
            Singleton.Instance.LoadingScreenManager.LoadingFinished();
        }
    }

    private void AllIslandsCreated()
    {
        // The created and emerged paths exclude each other through has_to_wait_emerge, so
        // LoadingFinished runs at most once from here.
        if (Singleton.Instance.LoadingScreenManager != null && Singleton.Instance.StateMachine.actual_state == GAME_STATE.LOADING && !has_to_wait_emerge)
        {
            Singleton.Instance.LoadingScreenManager.LoadingFinished();
        }
    }





    public void FadeOutAndMenu()
    {
        Singleton.Instance.UIFadeManager.FadeOut(0f, 1f, GoToMenu, BASIC_COLORS.BLACK);
    }

    private void GoToMenu()
    {
        SceneManager.LoadScene(0);
    }







    /// <summary>
    /// Have an emergency initialize
    /// </summary>
    /// <returns></returns>
    private IEnumerator FirstFrame()
    {
        yield return null;
        Initialize();
    }

    public void Initialize()
    {
        Singleton.Instance.StateMachine.ChangeState(initial_game_state);
        initialized = true;
    }

    public void FixedUpdate()
    {
        // Initializes on the first physics step, after every Start, so other managers have
        // registered first.
        if (initialized == false)
        {
            Initialize();
        }
    }


    ///<summary>
    ///This function controls the logic and order of things to do when the player is killed
    ///But couldnt find anywhere else to throw these in so currently many things are being done here, even if it is not the Game manager's responsibility
    ///but anyway.it works for now. But might be fun to have this function be the first instance to commence a refactor when the game is finished
    ///</summary>
    public void ResetAfterDead()
    {
        // block movement in the character
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
        // Input is cleared along with the block so held buttons do not carry over after the
        // respawn.
        Singleton.Instance.CharacterManager.ResetInput();
        // fade out the screen
        Singleton.Instance.UIFadeManager.FadeOut(0f, 1f, FadeIn, BASIC_COLORS.BLACK);

    }

    private void FadeIn()
    {
        // since we are going to open the eyes now, we can set the state to normal, the only things that are going to block control is the fade
        Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);

        // we can turn the visbility up again, and place the player in the right position
        Singleton.Instance.CharacterManager.CheatVisibility(100);
        // Player goes to the nearest reset point; with no points, or all 1000 units or more away,
        // this is null and .position throws.
        Singleton.Instance.CharacterController.SetPosition(GetNearestResetPosition().position);
        Singleton.Instance.CharacterManager.ResetPlayerFully(false);
    }
    private void ResetPlayer()
    {
        // we can unblock the variable now
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
        

    }

    private Transform GetNearestResetPosition()
    {
        // Points 1000 units away or more are never chosen.
        float min_distance = 1000f;
        Transform nearest_post_transform = null;
        Vector3 char_pos = Singleton.Instance.CharacterController.transform.position;
        for (int i = 0; i < list_reset_points.Count; i++)
        {
            if (Vector3.Distance(char_pos, list_reset_points[i].position) < min_distance)
            {
                min_distance = Vector3.Distance(char_pos, list_reset_points[i].position);
                nearest_post_transform = list_reset_points[i];
            }
        }

        return nearest_post_transform;
    }
} 
