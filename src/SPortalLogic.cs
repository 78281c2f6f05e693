/*
 * When a boat trigger or a basic trigger on this object fires, autosaves, shows the
 * between-archipelagos UI and fades the screen to black. The steps then chain through callbacks:
 * LoadAfterFade, passed to the fade, unloads the scene containing this portal. LogicAfterUnload,
 * passed to the unload, asks the portal manager to load the next archipelago.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.SceneManagement;

public class SPortalLogic : MonoBehaviour
{
    //////////////////////////////////////////////////
    // ATRIBUTTES
    //////////////////////////////////////////////////
    SBasicTriggerBoat trigger_portal;
    SBasicTrigger basic_trigger;

    [SerializeField] SSceneField scene_transiction;
    [SerializeField] SSceneField scene_next_archipelago;

    IEnumerator rutine_load;
    

    //////////////////////////////////////////////////
    // LIFE CYCLE
    //////////////////////////////////////////////////
    void Start () 
    {
    	trigger_portal = GetComponent<SBasicTriggerBoat>();
    	// Either trigger component may be missing, so each is checked before subscribing.
    	if(trigger_portal != null)
    	{
    		trigger_portal.OnTriggerEnterEvent.AddListener(BoatEntersPortal);
    	}
    	
        basic_trigger = GetComponent<SBasicTrigger>();
        if(basic_trigger != null)
        {
            basic_trigger.OnTriggerEnterEvent.AddListener(BoatEntersPortal);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {

	
	}

    //////////////////////////////////////////////////
	// LOGIC
	//////////////////////////////////////////////////

    public void BoatEntersPortal()
    {
        Singleton.Instance.SaveManager.Autosave();

        Singleton.Instance.UIFadeManager.FadeOut(0f, 1f, LoadAfterFade, BASIC_COLORS.BLACK);
        Singleton.Instance.UIBetweenArchipelagos.Show();
        Singleton.Instance.WorldInteraction.ForceRefresh();
    }

    void LoadAfterFade()
    {
        // gameObject.scene.name is the scene this portal object belongs to.
        Singleton.Instance.SceneLoader.UnloadScene(gameObject.scene.name, LogicAfterUnload, UnityEngine.ThreadPriority.High);
    }

    void LogicAfterUnload()
    {
        Singleton.Instance.PortalManager.LoadArchipelago(scene_next_archipelago);
    }

}
