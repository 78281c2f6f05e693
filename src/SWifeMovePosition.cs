/// <summary>
/// 
/// Make the wife move to the position
/// of this object if it has the speed configuralbe inspector, the speed is overwrited
/// 
/// </summary>
using UnityEngine;

public class SWifeMovePosition : MonoBehaviour, ISWifeActionGizmo {

    #region Gizmos Interface
    private bool can_show_guizmos;
    #endregion

    [SerializeField]
	private bool has_own_speed;
	[SerializeField]
	private float speed_at_point=2.0f;
	/// <summary>
	/// index_child and max_count are hidden from the inspector and only feed the gizmo colour.
	/// </summary>
	[HideInInspector]
	public float index_child=1;
	[HideInInspector]
	public float max_count=1;


	public bool CanShowGizmos{
        get { return can_show_guizmos; }
        set { can_show_guizmos = value; }
    }

	public bool HasOwnSpeed{
        get { return has_own_speed; }
    }

	public float SpeedAtPoint{
        get { return speed_at_point; }
    }

	#region Monobehaviour functions

	void Start(){
		
    }
    void Update(){
		
	}
	#endregion

	#region Move position functions
	public void AdjustToFloor(){
		Ray ray;
		// The ray starts 5 units above this point and reaches 10 units down, so ground up to 5
		// units above or below is found.
		ray= new Ray(transform.position + Vector3.up * 5.0f, -Vector3.up);
		// Only the IslandTerrain and Walkable layers are hit; if nothing is hit the position stays
		// as it is.
		LayerMask layer_mask = (1 << LayerMask.NameToLayer("IslandTerrain"));
		layer_mask |= (1 << LayerMask.NameToLayer("Walkable"));
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10.0f, layer_mask)) {
			transform.position = hit.point;
		}
    }
	public void OnDrawGizmos() {
        if(!CanShowGizmos){
			return;
        }
		// Places this point along the path's colour scale: index 2 of 5 points gives 2 / 4 = 0.5,
		// halfway from green to red.
		float normalized_lerp = (index_child) / (max_count-1.0f);

		Gizmos.color = Color.Lerp(Color.green, Color.red, normalized_lerp);
		Gizmos.DrawCube(transform.position, new Vector3(0.5f, 0.5f, 0.5f));
	}
	#endregion

}
