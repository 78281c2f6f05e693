/*
 * Component that carries a persistent unique id for an object. At runtime GenerateGUIDInRruntime
 * fills an empty id with a new Guid and records it in SUniqueIDRegister against the object's
 * instance id.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;


[System.SerializableAttribute]
[ExecuteInEditModeAttribute]
public class SGUID : MonoBehaviour {

	[SerializeField] public string UniqueId;

	public string GUID
	{
		get
		{
			return UniqueId;
		}

		set
		{
			UniqueId = value;
		}
	}

	void Start () 
	{
		
	}
	
    private void OnDestroy()
    {
		
    }

	void Update () 
	{
	}

	public void GenerateGUIDInRruntime()
	{
        if (Application.isPlaying)
        {
            if (!string.IsNullOrEmpty(gameObject.scene.name))
            {
                if (string.IsNullOrEmpty(UniqueId))
                {
                    UniqueId = Guid.NewGuid().ToString();
                }
                // Ids that already existed are registered too; if another object registered the
                // same id first, that earlier mapping is kept.
                SUniqueIDRegister.Register(UniqueId, GetInstanceID());
            }
        }
    }
}
