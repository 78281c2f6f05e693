/*
 * Saves this object's data record to a single file with BinaryFormatter and restores it on load.
 * Only pos_element is refreshed before saving. Loading replaces the whole record and moves the
 * object back to the saved position.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


public class STestingSaveObject : MonoBehaviour, SISaveElement {

    SBasicObjectData data_object = new SBasicObjectData();
    bool can_be_modified = true;

    public bool CanBeModified
    {
        get
        {
            return can_be_modified;
        }

        set
        {
            can_be_modified = value;
        }
    }

    public void Update () 
	{
	}

    public SBaseSaveData DataToSave
    {
        get
        {
            return data_object;
        }
    }

    #region Saving
    public void LoadElement()
    {
        // The path is dataPath with the file name appended directly, with no separator between
        // them.
        if (File.Exists(Application.dataPath + "test_save.savegame"))
        {
            var bf = new BinaryFormatter();
            bf.Binder = new BasicObjectDataBinder();
            var file = File.Open(Application.dataPath + "test_save.savegame", FileMode.Open);
            // The binder allows only the listed types, so a file holding anything else throws a
            // SerializationException instead of loading.
            SBasicObjectData sd = (SBasicObjectData)bf.Deserialize(file);
            file.Close();

            if (sd != null)
            {
                data_object = sd;
                // Assigning pos_element to position relies on its implicit conversion to Vector3.
                transform.position = data_object.transform_data.pos_element;
                if (data_object.is_completed_data.is_completed)
                {
                    Debug.Log("object is completed");
                }
            }
        }
    }

    public void SaveElement()
    {
        data_object.transform_data.pos_element.Vector = transform.position;
        var bf = new BinaryFormatter();
        // Deleting first guarantees a new file; File.Delete is silent when nothing exists.
        File.Delete(Application.dataPath + "test_save.savegame");
        FileStream file = File.Create(Application.dataPath + "test_save.savegame");
        bf.Serialize(file, data_object);
        file.Close();
    }

    // Only the basic object data and its member types may be read back from the test save file
    private sealed class BasicObjectDataBinder : SerializationBinder
    {
        /// <summary>
        /// A new serialized member type added to SBasicObjectData must be listed here, or files
        /// containing it fail to load.
        /// </summary>
        private static readonly Type[] allowed_types =
        {
            typeof(SBasicObjectData),
            typeof(STransformData),
            typeof(SoloVector3),
            typeof(SQuaternion),
            typeof(SCompletedData),
            typeof(SBlockedData),
            typeof(SCanInteractData)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type allowed in allowed_types)
            {
                // Matching is by full type name only; the assembly name is ignored.
                if (typeName == allowed.FullName)
                {
                    return allowed;
                }
            }
            throw new SerializationException("Unexpected type in test save data: " + typeName);
        }
    }
    #endregion
}
