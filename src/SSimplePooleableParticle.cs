/*
 * Pooled particle object. Restart places and scales it, reactivates it with its children and
 * grandchildren and marks it busy. Setting IsFree to true stops the cached particle system and
 * deactivates the object.
 */
using UnityEngine;

public class SSimplePooleableParticle : MonoBehaviour, IPooleableObject
{
    ParticleSystem m_particle_system;
    bool free;

    public virtual bool IsFree
    {
        get
        {
            return free;
        }
        // Setting false only records the flag; setting true also releases the object by stopping
        // and hiding it.
        set
        {
            free = value; 
            if (value == true)
            {
                // Null until Start runs on first activation, so freeing before then skips Stop.
                if (m_particle_system != null)
                {
                    m_particle_system.Stop();
                }    
                gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
        m_particle_system = GetComponentInChildren<ParticleSystem>();
    }

    public void Restart(Vector3 _pos, Quaternion _rot, Vector3 _scale)
    {
        transform.position = _pos;
        transform.localScale = _scale;
        transform.rotation = _rot;

        gameObject.SetActive(true);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
            for (int k = 0; k < transform.GetChild(i).childCount; k++)
            {
                transform.GetChild(i).GetChild(k).gameObject.SetActive(true);
            }
        }

        IsFree = false;            
    }

}
