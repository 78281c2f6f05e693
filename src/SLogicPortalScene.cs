using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.SceneManagement;

public class SLogicPortalScene : MonoBehaviour
{
    //////////////////////////////////////////////////
    // ATRIBUTTES
    //////////////////////////////////////////////////
    SSceneField scene_load;

    SBasicTriggerBoat trigger_boat;
    Transform initial_pos;

    IEnumerator rutine_load;

    //////////////////////////////////////////////////
    // LIFE CYCLE
    //////////////////////////////////////////////////
    void Start () 
    {
        Invoke("DoLogicPortal", 0.25f);
    }

    void DoLogicPortal()
    {
        scene_load = Singleton.Instance.PortalManager.ArchipelagoToLoad;
        LoadNextArchipelago();

        #if UNITY_EDITOR
        if(Singleton.Instance.IsDestinyTest)
        {
            scene_load = Singleton.Instance.TestManager.IslandToTest.scene_archipelago;
            LoadNextArchipelago();
        }
        #endif
        initial_pos = transform.GetChild(0);
    	PlaceBoatAtInitialPos();

    }
	
	// Update is called once per frame
	void Update () 
    {

	}

    void PlaceBoatAtInitialPos()
    {
        Singleton.Instance.BoatManager.transform.position = initial_pos.position;
        Singleton.Instance.BoatManager.transform.rotation = initial_pos.rotation;
    }

    void LoadNextArchipelago()
    {
        Singleton.Instance.SceneLoader.LoadScene(scene_load.ActualName, LogicAfterLoadNextRachipelago, UnityEngine.ThreadPriority.High);

    }

    void LogicAfterLoadNextRachipelago()
    {
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(DoFadeIn);
    }

    // Once the loaded archipelago is prepared, we fade in the rest
    void DoFadeIn()
    {
        Invoke("LogicAfterFade", 1f);
    }

    void LogicAfterFade()
    {
    }
}
