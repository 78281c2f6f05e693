/*
 * Pool entry whose IsFree flag drives visibility. Freeing it deactivates the GameObject, while
 * Restart places it, activates it with two levels of children, clears the flag and raises
 * OnRestart.
 */
using UnityEngine;

public class BasicPooleableObject : MonoBehaviour, IPooleableObject
{
    public UnityEngine.Events.UnityEvent OnRestart;
    private bool free = false;
    public virtual bool IsFree
    {
        get
        {
            return free;
        }
        
        set
        {
            free = value;
            // Only freeing deactivates the object; setting false leaves it as it is, so Restart
            // activates it before clearing the flag.
            if (value == true)
            {
                gameObject.SetActive(false);
            }   
        }
    }

    public virtual void Restart(Vector3 _pos, Quaternion _rot, Vector3 _scale)
    {
        transform.position = _pos;
        transform.localScale = _scale;
        transform.rotation = _rot;

        gameObject.SetActive(true);
		// Only direct children and their children are activated; deeper descendants keep their
		// current state.
		for (int i = 0 ; i < transform.childCount; i++) 
		{
			transform.GetChild (i).gameObject.SetActive (true);

			for (int j = 0; j < transform.GetChild (i).childCount; j++) 
			{
				transform.GetChild (i).GetChild (j).gameObject.SetActive (true);
			}
		}

		IsFree = false;

		if(OnRestart != null)
			OnRestart.Invoke();
		
    }
}
