/*
 * Moves the boat into the next archipelago. When the boat enters the trigger, the screen fades to
 * black. UnloadScene then starts a delayed unload of the scene holding this portal, puts the boat
 * at the start point found in the most recently loaded scene, and fades back in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SExitPortal : MonoBehaviour 
{
    private SBasicTriggerBoat    trigger_portal;

    private IEnumerator rutine_unload = null;

	void Start () 
    {
        trigger_portal = GetComponent<SBasicTriggerBoat>();

        // Without an SBasicTriggerBoat on the same GameObject, the portal never reacts.
        if (trigger_portal != null)
        {
            trigger_portal.OnTriggerEnterEvent.AddListener(BoatEnters);
        }
	}
	
	void Update () 
    {
	
	}

    private void BoatEnters()
    {
        Singleton.Instance.UIFadeManager.FadeOut(0.0f, 1.0f, UnloadScene, BASIC_COLORS.BLACK);
    }

    private void UnloadScene()
    {  
        // The guard stops repeated fades from starting a second unload of the same scene.
        if (rutine_unload == null)
        {
            rutine_unload = UnloadParentScene();
            StartCoroutine(rutine_unload);
        }

        PlaceBoatAtBeginNextArchipelago();

        Singleton.Instance.UIFadeManager.BasicFadeIn();

    }

    private void PlaceBoatAtBeginNextArchipelago()
    {
        Scene scn = Singleton.Instance.SceneLoader.LastSceneLoaded;

        GameObject[] roots = new GameObject[0];
        roots = scn.GetRootGameObjects();

        SArchipelago archipiélago = null;

        for(int i = 0; i < roots.Length; i++)
        {
            archipiélago = roots[i].GetComponentInChildren<SArchipelago>();
            if(archipiélago != null)
            {
                break;
            }
        }

        // If no root of that scene holds an SArchipelago, the boat stays where it is.
        if(archipiélago != null)
        {
            Singleton.Instance.BoatManager.transform.position = archipiélago.InitialPosArchipelagoBoat.position;
            Singleton.Instance.BoatManager.transform.rotation = archipiélago.InitialPosArchipelagoBoat.rotation;
        }
    }

    private IEnumerator UnloadParentScene()
    {
        yield return new WaitForSeconds(0.25f);//Descargamos la escena padre, mediante el evento RANDOM DE OnTriggerEnter

        SceneManager.UnloadSceneAsync(gameObject.scene.buildIndex);//Descargamos la escena padre
    }
}
