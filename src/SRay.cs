/*
 * A beam that grows forward frame by frame and tells the objects it hits when energy arrives and
 * leaves. Owners set ray_origin and ray_direction and call StartRay. Each Update then raycasts a
 * little past the current tip, snaps the length to any hit, notifies the old and new targets
 * through IEnergyReceiver and IPuzzleLaserMechanic, and draws the result on an optional
 * local-space LineRenderer. DeactivateLaser hides the beam and sends a final loss.
 */
using UnityEngine;

public class SRay : MonoBehaviour, IEnergyEmitter
{
    private Ray physic_ray;

    /// <summary>
    /// This is public so a hit piece, such as the reflector, can read the hit point and normal.
    /// </summary>
    public RaycastHit my_hit;

    /*visual*/
    [SerializeField]
    protected Material laser_material; //material para la linea de debug cutre   

    /*logica*/
    public Vector3 ray_origin
    {
        get;
        set;
    }

    public Vector3 ray_direction
    {
        get;
        set;
    }

    [SerializeField]
    protected bool active; //lógica 

    protected LineRenderer laser_line_renderer; //representacion visual debug
    public float ray_current_length; //longitud a la que esta el laser ahora mismo
    [SerializeField]
    protected LayerMask layer_to_hit;
    /// <summary>
    /// The object notified on the last hit. Comparing against it turns per-frame raycasts into
    /// single received and lost callbacks.
    /// </summary>
    protected GameObject object_hit;

    /*gizmos*/
    private Vector3 orig_gizmo;
    private Vector3 dir_gizmo;

    private float ray_length = 100;
    /// <summary>
    /// Units added to the length on each frame without a hit.
    /// </summary>
    [SerializeField]
    protected float laser_speed = 1.0f;
    private float gizmo_ray_length = 100;
    [SerializeField]
    private GameObject particles;

    public void Awake()
    {
    }

    public TYPE_ENERGY EnergyEmitted
    {
        get
        {
            return TYPE_ENERGY.RAY;
        }
    }

    void Start()
    {
        // Seeds the ray from this transform so LaserTrail can anchor the start of the line.
        ray_origin = transform.position;
        ray_direction = transform.forward;
        LaserTrail();
    }

    void Update()
    {
        RefreshRay();
    }

    public void RefreshRay()
    {
        if (!active)
            return;

        physic_ray.origin = ray_origin;
        physic_ray.direction = ray_direction;

        // The cast reaches only 3 units past the current tip, so a farther target is found only
        // after the beam has grown toward it.
        if (Physics.Raycast(physic_ray, out my_hit, ray_current_length + 3.0f, layer_to_hit))
        {

            // Hitting itself skips the whole frame, including the length and line updates.
            if (my_hit.transform.gameObject == transform.gameObject)
                return;

            ray_current_length = my_hit.distance;


            // Switching targets notifies the old one here and the new one below. A first hit goes
            // through the else branch, after which the check below sees no change, so each target
            // gets one received call.
            if (object_hit != null)
            {
                //cuando cambia el raycast de objeto 
                if (my_hit.transform.gameObject != object_hit) 
                {
                    Debug.Log("energy lost ");
                   
                    if (object_hit.transform.GetComponent<IEnergyReceiver>() != null)
                    {
                        Debug.Log("energy lost on previous");
                        object_hit.transform.GetComponent<IEnergyReceiver>().OnEnergyLost(this);
                    }

                    if (object_hit.transform.GetComponent<IPuzzleLaserMechanic>() != null)
                    {
                        object_hit.transform.GetComponent<IPuzzleLaserMechanic>().LoseRay(this);
                    }
                }

                    //de ir desde algo que no tiene esta logica a algo que si la tiene 
                    
            }
            else
            {
                object_hit = my_hit.transform.gameObject;

                if (object_hit.GetComponent<IEnergyReceiver>() != null)
                {
                    object_hit.transform.GetComponent<IEnergyReceiver>().OnEnergyReceived(this);
                }

                if (object_hit.transform.GetComponent<IPuzzleLaserMechanic>() != null)
                {
                    object_hit.transform.GetComponent<IPuzzleLaserMechanic>().ReceiveRay(this);
                }
                
                
            }

            //de ir y que el laser te de dos seguidos
            if (object_hit != my_hit.transform.gameObject)
            {
                object_hit = my_hit.transform.gameObject;

                if (object_hit.GetComponent<IEnergyReceiver>() != null)
                {
                    Debug.Log("energy received on new");
                    object_hit.transform.GetComponent<IEnergyReceiver>().OnEnergyReceived(this);
                }

                if (object_hit.transform.GetComponent<IPuzzleLaserMechanic>() != null)
                {
                    object_hit.transform.GetComponent<IPuzzleLaserMechanic>().ReceiveRay(this);
                }
                
            }


        }
        else
        {
            // Growth example with laser_speed 1: a length of 99.5 becomes 100.5, then is clamped
            // to 100 on the next frame.
            ray_current_length = LaserLerp(ray_length);

            // This runs on every missed frame, but object_hit is cleared after the first one, so
            // the loss is reported only once.
            LogicEnergyLost();
          
        }
          
        if (laser_line_renderer != null)
        {
            // Index 1 is the origin and index 0 is the tip, both in local space because LaserTrail
            // turns off world space.
            laser_line_renderer.SetPosition(1, transform.InverseTransformPoint(ray_origin));
            laser_line_renderer.SetPosition(0, transform.InverseTransformPoint(ray_origin) + transform.InverseTransformDirection(ray_direction) * ray_current_length);
        }

    }

    private void LogicEnergyLost() 
    { 
            //cuando esto deja de ser llamado en todos los frames
            if (object_hit != null)
            {
                if (object_hit.GetComponent<IEnergyReceiver>() != null)
                {
                    object_hit.transform.GetComponent<IEnergyReceiver>().OnEnergyLost(this);
                }

                //cuando deja de raycastear hacia ese objeto 
                Debug.Log("No hit");
                if (object_hit.transform.GetComponent<IPuzzleLaserMechanic>() != null)
                {
                    object_hit.transform.GetComponent<IPuzzleLaserMechanic>().LoseRay(this);
                }
            }

         
            object_hit = null;

    }

    public virtual void LaserTrail()
    {
        // RefreshRay treats the renderer as optional, but StartRay and DeactivateLaser need it.
        if (GetComponent<LineRenderer>() != null)
        {
            laser_line_renderer = GetComponent<LineRenderer>();
            laser_line_renderer.useWorldSpace = false;

            if (laser_material != null)
                laser_line_renderer.material = laser_material;

            laser_line_renderer.SetPosition(1, transform.InverseTransformPoint(ray_origin));
        }
    }

    public void StartRay() 
    {
        active = true;
        laser_line_renderer.enabled = true;
    }

    public virtual void DeactivateLaser()
    {
        ray_current_length = 0;
        laser_line_renderer.SetPosition(0, transform.InverseTransformPoint(ray_origin));
        laser_line_renderer.enabled = false;
        active = false;

        // Clears object_hit after telling it the energy is gone, so a later StartRay reports its
        // first hit afresh.
        LogicEnergyLost();
    }

    public void ManageLaserLerp(float _v) 
    {
        // Shrinks straight to _v when longer, and otherwise grows toward it by one laser_speed
        // step.
        if(ray_current_length > _v)
            ray_current_length =_v;
        else
            ray_current_length = LaserLerp(_v);
    }

    public float LaserLerp(float _f) 
    
    {
      
        if (ray_current_length < _f)
            ray_current_length += 1.0f*laser_speed;
        else
            ray_current_length = _f;

        return ray_current_length;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawRay(transform.position, transform.forward * gizmo_ray_length);
    }
  
}
