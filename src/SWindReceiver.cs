using UnityEngine;

public class SWindReceiver : MonoBehaviour, IWindDependant
{
    private SWindManager wind_manager;
    public enum WINDSOURCE
    {
        GLOBAL, //where we get the wind source from the global settings 
        CUSTOM //we get the transform sent to it from another script
    }
    
    public WINDSOURCE wind_source;

        //this only for if wind source is custom
    private Transform wind_transform;
    private Vector3 wind_dir;
    [SerializeField] private Cloth my_cloth;

    private bool receiving_wind;
    
    [SerializeField] private float strength = 2f;

    private void Start()
    {
        // Custom receivers stay idle until another script calls SetWindDir.
        if (wind_source == WINDSOURCE.GLOBAL)
        {
            receiving_wind = true;

            wind_manager = Singleton.Instance.WindManager;
            
            // wind_dir stays zero, and so applies no force, until the event first fires.
            wind_manager.OnWindChange.AddListener(GetWindSource);
        }
    }

    private void Update()
    {
        if (receiving_wind)
            WindForceApplication();
    }

    // wind dir change 
    void GetWindSource()
    {
        //check if we are gloabl
        if (wind_source == WINDSOURCE.GLOBAL)
        {
            //get the wind dir
            wind_dir = wind_manager.GetWindDir();
        }
    }

    void WindForceApplication()
    {
        if (my_cloth != null)
        {
            if (wind_source == WINDSOURCE.CUSTOM && wind_transform != null)
            {
                wind_dir = wind_transform.forward;
            }
            
            // For example, direction (1,0,0) with strength 2 gives acceleration (2,0,0).
            my_cloth.externalAcceleration = wind_dir * strength;
            
            //get the IWindDependant compontents
            if (GetComponents<IWindDependant>().Length > 0)
            {
                // This receiver is among the results, so it passes its own transform back to
                // itself.
                foreach (var item in GetComponents<IWindDependant>())
                {
                    item.SetWindDir(wind_transform);
                }
            }
        }
        else
        {
            Debug.LogError("No Cloth attached to " + transform.name);
        }
    }

    // from another script were we are receiveing wind from them
    public void SetWindDir(Transform _wind_transform)
    {
        receiving_wind = true;
        wind_transform = _wind_transform;
    }

    public void LoseWind()
    {
        receiving_wind = false;
        wind_transform = null;
        // Expects my_cloth to be assigned, since it is not checked for null here.
        my_cloth.externalAcceleration = Vector3.zero;
    }

    
}
