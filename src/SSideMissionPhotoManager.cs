/*
 * Tracks which photographable mission objects appear in each Polaroid shot, decides whether a shot
 * is special for an active photo mission, and stores Polaroid data on disk. NewPhoto prepares the
 * container for the next shot. When OnTakePhoto is raised, each subscribed photo object calls
 * UpdateObjectsInsideScreenSpace, which adds its part to that container if the object is centred
 * in view, close enough and not hidden behind a collider on the chosen layers. Photo missions
 * register in active_missions, and shots that one of them matches are cached in special_polaroids.
 * LoadPolaroidsInDisk reads the saved files through a type-restricting binder, then deletes the
 * folder and writes the list back under sequential names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


public class SSideMissionPhotoManager : MonoBehaviour {

    /// <summary>
    /// Photo objects subscribe to this in their Start; this class only holds the event.
    /// </summary>
    public UnityEngine.Events.UnityEvent OnTakePhoto = new UnityEngine.Events.UnityEvent();

    [SerializeField]
    private LayerMask collision_layer;
    /// <summary>
    /// Container for the shot being composed. It stays null until the first NewPhoto call, and
    /// UpdateObjectsInsideScreenSpace, GetCurrentPolaroidContainer and
    /// CheckIfPreviewPolaroidIsSpecial dereference it.
    /// </summary>
    private PolaroidShotMissionContainer current_photo_mission_parts;
    private Camera polaroid_cam;

    [SerializeField]
    private List<PolaroidShotMissionContainer> list_of_mission_parts_in_one_photo = new List<PolaroidShotMissionContainer>();
    public List<PolaroidShotMissionContainer> ListOfMissionPartsInOnePhoto { get { return list_of_mission_parts_in_one_photo; } }

    // Polaroid Save Load
    private string data_path;

    private RaycastHit[] ray_hits;

    [SerializeField]
    private float max_dist_valid_photographable_object = 5000f;

    List<SSideMissionPhoto> active_missions = new List<SSideMissionPhoto>();

    /// <summary>
    /// Cache of shots already found to match an active mission; entries are compared by reference.
    /// </summary>
    List<PolaroidShotMissionContainer> special_polaroids = new List<PolaroidShotMissionContainer>();

    List<string> list_valid_files = new List<string>();

    List<PolaroidData> list_polaroid_data = new List<PolaroidData>();
    /// <summary>
    /// Gets only the data added since this component loaded, while list_polaroid_data also receives
    /// everything read from disk.
    /// </summary>
    List<PolaroidData> current_session_list_polaroid_data = new List<PolaroidData>();

    private GameObject test_go;

    void Awake()
    {
        // Registers itself in Awake so that photo objects can subscribe from their Start.
        Singleton.Instance.SideMissionPhotoManager = this;
        data_path = Application.persistentDataPath + "/" + "PolaroidData/";
        if (!Directory.Exists(data_path))
        {
            Directory.CreateDirectory(data_path);
        }
        else
        {
            Debug.Log("Polaroid Data Folder exists: "+data_path);
        }
    }

    public List<PolaroidData> PolaroidDataList { get { return list_polaroid_data; } }

    // Use this for initialization
    void Start () 
    {
        polaroid_cam = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.POLAROID_CAM);
    }

    public void LoadPolaroidsInDisk()
    {
        string[] files = Directory.GetFiles(data_path);
        list_valid_files.Clear();
        for (int j = 0; j < files.Length; j++)
        {
            // Any file whose name contains "meta" is skipped; the directory part is not checked.
            if (!Path.GetFileName(files[j]).Contains("meta"))
            {
                list_valid_files.Add(files[j]);
            }
        }


        for (int i = 0; i < list_valid_files.Count; i++)
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder limits which types the stored bytes may name. A rejected type raises a
            // SerializationException out of this method.
            bf.Binder = new PolaroidDataBinder();
            FileStream file = File.Open(list_valid_files[i], FileMode.Open);

            PolaroidData data = (PolaroidData)bf.Deserialize(file);

            file.Close();
            list_polaroid_data.Add(data);
            // Only shots that contain mission parts rejoin the list that photo missions check.
            if (data.polaroid_mission_container.mission_parts.Count > 0)
            {
                list_of_mission_parts_in_one_photo.Add(data.polaroid_mission_container);
            }
        }
        // Deleting and then saving rewrites the folder with sequential names. Example: files a.pd
        // and c.pd load as entries 0 and 1 and are written back as polaroidsavedata0.pd and
        // polaroidsavedata1.pd.
        DeletePolaroidData();
        SavePolaroids();
    }

    public void DeletePolaroidData()
    {
        // Removes the folder and everything in it; SavePolaroids creates it again.
        Directory.Delete(Application.persistentDataPath + "/PolaroidData", true);
    }


    

    public void SavePolaroids()
    {
        if (!Directory.Exists(data_path))
        {
            Directory.CreateDirectory(data_path);
        }

        for (int i = 0; i < list_polaroid_data.Count; i++)
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The file name depends only on the list index, so a save overwrites the file that an
            // earlier save wrote for the same index.
            FileStream file = File.Create(Application.persistentDataPath + "/PolaroidData/" + "polaroidsavedata" + i + ".pd");
            bf.Serialize(file, list_polaroid_data[i]);
            file.Close();
        }
    }

    public void AddPolaroidDataToList(PolaroidData _pd)
    {
        list_polaroid_data.Add(_pd);
        current_session_list_polaroid_data.Add(_pd);
    }

    public void UpdateObjectsInsideScreenSpace(SSideMissionPart _part, GameObject _go)
    {
        // Viewport x and y run from 0 to 1 across the polaroid camera's view, and z is the
        // distance along its forward axis.
        Vector3 objectPos = polaroid_cam.WorldToViewportPoint(_go.transform.position);

        // Accepts only the middle band, x from 0.3 to 0.7 and y from 0.1 to 0.9, in front of the
        // camera. Example: a point at viewport (0.5, 0.5, 12) counts when it is within range and
        // unobstructed, while a point at x 0.8 does not.
        if (objectPos.x >= 0.3f
            && objectPos.y >= 0.1f
            && objectPos.z > 0
            && objectPos.x <= 0.7f   
            && objectPos.y <= 0.9f                                 
            && Vector3.Distance(polaroid_cam.transform.position, _go.transform.position) <= max_dist_valid_photographable_object
            && !RayCheckSomethingIsInTheWay(_go))
        {
            // The part is added on every OnTakePhoto call, so a second call for the same object
            // adds it again.
            current_photo_mission_parts.mission_parts.Add(_part);
            if (!list_of_mission_parts_in_one_photo.Contains(current_photo_mission_parts))
            {
                list_of_mission_parts_in_one_photo.Add(current_photo_mission_parts);
            }

            
        }
    }


    private bool RayCheckSomethingIsInTheWay(GameObject _go)
    {       
        Vector3 to_which_direction;
        // Aims at the renderer's bounds centre when there is one, so the ray ends at the visual
        // middle of a mesh rather than at its pivot.
        if (_go.GetComponent<Renderer>() != null)
            to_which_direction = _go.GetComponent<Renderer>().bounds.center - polaroid_cam.transform.position;
        else
            to_which_direction = _go.transform.position - polaroid_cam.transform.position;

        // The ray length equals the distance to the target, so colliders behind the target are
        // ignored.
        ray_hits = Physics.RaycastAll(polaroid_cam.transform.position, to_which_direction.normalized, to_which_direction.magnitude, collision_layer);
        for (int i = 0; i < ray_hits.Length; i++)
        {
            // Hits on the camera or on the target itself don't count as blockers. Any other hit
            // does, and the first one ends the search.
            if (ray_hits[i].transform == polaroid_cam.transform || ray_hits[i].transform == _go.transform)
            {
                continue;
            }
            Debug.Log("Ray from polaroid camera to " + _go.transform.name + " hits " + ray_hits[i].transform.name);
            return true;            
        }            
        return false;
    }

    public void NewPhoto()
    {
        PolaroidShotMissionContainer _temp_polaroid_mission_container = new PolaroidShotMissionContainer();

        // An empty current container is kept for the next shot, so a shot with no mission parts
        // doesn't leave another empty entry behind.
        if (current_photo_mission_parts != null)
        {
            if (current_photo_mission_parts.mission_parts.Count > 0)
                current_photo_mission_parts = _temp_polaroid_mission_container;
        }
        else
        {
            current_photo_mission_parts = _temp_polaroid_mission_container;
        }

        // A new entry is appended only when the last entry has parts. Example: list [{A}] with a
        // fresh container becomes [{A}, {}], and calling again while {} is still empty leaves the
        // list unchanged. A null last entry ends the method.
        if (list_of_mission_parts_in_one_photo.Count > 0)
        {
            if (list_of_mission_parts_in_one_photo[list_of_mission_parts_in_one_photo.Count - 1] == null)
                return;

            if (list_of_mission_parts_in_one_photo[list_of_mission_parts_in_one_photo.Count - 1].mission_parts.Count > 0)
                list_of_mission_parts_in_one_photo.Add(current_photo_mission_parts);
        }
        else
        {
            list_of_mission_parts_in_one_photo.Add(current_photo_mission_parts);
        }
    }

    
    public void CheckIfPreviewPolaroidIsSpecial()
    {
        if (CheckIfPolaroidIsSpecial(current_photo_mission_parts))
        {
            Singleton.Instance.UIPolaroidManager.IconPreview.gameObject.SetActive(true);
        }
        else
        {
            Singleton.Instance.UIPolaroidManager.IconPreview.gameObject.SetActive(false);
        }
    }

    public PolaroidShotMissionContainer GetCurrentPolaroidContainer()
    {
        // Hands back a fresh empty container instead of the live one when no parts were caught.
        if (current_photo_mission_parts.mission_parts.Count == 0)
            return new PolaroidShotMissionContainer();

        return current_photo_mission_parts;
    }

    public bool CheckIfPolaroidIsSpecial(PolaroidShotMissionContainer _pol)
    {
        // Cached shots are answered first. Otherwise the active missions are asked, and a match is
        // cached through AddPolaroidToSpecialList.
        if (special_polaroids.Contains(_pol))
            return true;

        if (_pol.mission_parts.Count > 0)
        {
            if (CheckIfMissionIsActiveThatHasPolaroid(_pol))
                return true;

            return false;
        }
        else
            return false;
    }

    public void AddMissionToActiveMissions(SSideMissionPhoto _mission)
    {
        if (active_missions.Contains(_mission))
            return;

        active_missions.Add(_mission);
    }

    public void RemoveMissionToActiveMissions(SSideMissionPhoto _mission)
    {
        if (!active_missions.Contains(_mission))
            return;

        active_missions.Remove(_mission);
    }

    public bool CheckIfMissionIsActiveThatHasPolaroid(PolaroidShotMissionContainer _tmp)
    {
        // Stops at the first active mission that matches. CheckIfPolaroidMatches has already
        // cached the shot, so the add here finds it present.
        bool _tmp_container_valid_mission_bool = false;

        for (int i = 0; i < active_missions.Count; i++)
        {
            _tmp_container_valid_mission_bool = active_missions[i].CheckIfPolaroidMatches(_tmp);
            if (_tmp_container_valid_mission_bool)
            {
                AddPolaroidToSpecialList(_tmp);
                break;                
            }
        }
        return _tmp_container_valid_mission_bool;
    }

    public void AddPolaroidToSpecialList(PolaroidShotMissionContainer _tmp)
    {
        if (special_polaroids.Contains(_tmp))
            return;

        special_polaroids.Add(_tmp);
    }

    public void RemovePolaroidFromSpecialList(PolaroidShotMissionContainer _tmp)
    {
        if (special_polaroids.Contains(_tmp))
        {
            special_polaroids.Remove(_tmp);
        }
    }

    // Only the game's own types and core library primitives, strings and lists/dictionaries of those may be read back from polaroid files.
    private sealed class PolaroidDataBinder : SerializationBinder
    {
        /// <summary>
        /// Accepts a type in two steps: its assembly must be the game's own assembly or the core
        /// library, and the resolved type must then pass IsAllowedType.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            string own_assembly = typeof(PolaroidData).Assembly.GetName().Name;
            string core_assembly = typeof(object).Assembly.GetName().Name;
            string requested_assembly = new AssemblyName(assemblyName).Name;
            // The formatter writes core-library types such as List under the name "mscorlib".
            if (requested_assembly != own_assembly && requested_assembly != core_assembly && requested_assembly != "mscorlib")
                throw new SerializationException("Type not allowed in polaroid data: " + typeName);

            Type resolved = Type.GetType(typeName + ", " + assemblyName);
            if (resolved == null || !IsAllowedType(resolved))
                throw new SerializationException("Type not allowed in polaroid data: " + typeName);

            return resolved;
        }

        /// <summary>
        /// Arrays are judged by their element type, and lists, dictionaries and pairs by each of
        /// their type arguments. Example: Dictionary&lt;string, List&lt;int&gt;&gt; passes, but
        /// object[] is refused because object itself is not on the list.
        /// </summary>
        private static bool IsAllowedType(Type type)
        {
            if (type.IsArray)
                return IsAllowedType(type.GetElementType());

            // Every type from the game's own assembly passes without further checks.
            if (type.Assembly == typeof(PolaroidData).Assembly)
                return true;

            if (type.Assembly != typeof(object).Assembly)
                return false;

            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                return true;

            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                if (definition != typeof(List<>) && definition != typeof(Dictionary<,>) && definition != typeof(KeyValuePair<,>))
                    return false;

                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowedType(argument))
                        return false;
                }
                return true;
            }

            return false;
        }
    }
}

[Serializable]
public class PolaroidShotMissionContainer
{
    /// <summary>
    /// Parts are kept in the order in which photo objects reported during the shot; photo missions
    /// use the name of the first entry to pick a requirement.
    /// </summary>
    public List<SSideMissionPart> mission_parts = new List<SSideMissionPart>();
}
