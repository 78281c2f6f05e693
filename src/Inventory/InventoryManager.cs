/*
 * Keeps the player's inventory as a list of slots, each holding one item record and a stack count
 * capped by that item's capacity, and saves or loads that list as binary data. InventoryManager
 * registers itself with Singleton in Awake and adds its starting items. In Start it sets the save
 * path, loads every ObjectAsset from the ObjectAssets resources folder and listens for language
 * changes. Items are matched by name_object when adding, finding and removing, but one ReduceStack
 * overload matches the slot's own item instance. Broken items collect parts as bits in
 * parts_collected, and once every bit is set the finished item can replace them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
namespace Inventory
{
	[System.Serializable]
    public class InventorySlot
    {
        /// <summary>
        /// The item record is not written to the save file. Only name_obj_inside and the counters
        /// are saved, and the record is rebuilt from the loaded assets by that name.
        /// </summary>
        [System.NonSerialized]
        private ObjectInventory obj_inside;
        [SerializeField]
        public string name_obj_inside;
        [SerializeField]
        private int stack_occupied;
        [SerializeField]
        private int capacity=1;
        /// <summary>
        /// Holds the parts bitmask only while saving and loading. The OnSerializing hook fills it,
        /// and the ObjectInside setter copies it back.
        /// </summary>
        [SerializeField]
        private int parts_collected;

        // Properties
        public ObjectInventory ObjectInside
        {
            get
            {
                return obj_inside;
            }
            // Makes a new ObjectInventory filled through SetAsOther, then restores the saved parts
            // bitmask. This is the loading path. Unlike SetObject, it leaves capacity and
            // name_obj_inside unchanged, since those came back from the save file.
            set
            {
                obj_inside = new ObjectInventory();
                obj_inside.SetAsOther(value);
                obj_inside.parts_collected = parts_collected;
            }
        }

        public int StackOccupied
        {
            get
            {
                return stack_occupied;
            }
        }
        //--
        public void SetObject(ObjectInventory _obj)
        {
            obj_inside = new ObjectInventory();
            obj_inside.SetAsOther(_obj);
            if(_obj.is_stackable)
            {
                capacity = _obj.max_capacity;
            }
            else
            {
                capacity = 1;
            }
            
            name_obj_inside = obj_inside.name_object;
            RefreshLetterDescription();
        }

        /// <summary>
        /// Runs just before BinaryFormatter writes this slot. It copies the live parts bitmask into
        /// the serialized field so that broken-item progress survives a save.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext _context)
        {
            parts_collected = obj_inside.parts_collected;
        }

        /// <summary>
        /// Items with id_letter_camp 0 have no letter text. For any other item, the text is passed
        /// to the text manager, which is why it runs again after loading and on each language
        /// change.
        /// </summary>
        public void RefreshLetterDescription()
        {
            if (obj_inside.id_letter_camp == 0)
                return;
            Singleton.Instance.TextManager.SetLetterText(obj_inside);
        }

        /// <summary>
        /// An addition that would pass capacity is dropped without any signal. For example, with
        /// capacity 3 and 2 occupied, adding 2 does nothing and adding 1 fills the slot.
        /// </summary>
        public void AddStack(int _quantity)
        {

            if (stack_occupied + _quantity <= capacity)
            {
                stack_occupied += _quantity;
            }
        }

        /// <summary>
        /// The quantity is subtracted whatever the result, so the count can reach zero or go below
        /// it. IsEmpty treats both cases as empty.
        /// </summary>
        public void ReduceStack(int _quantity)
        {
            if (stack_occupied - _quantity > 0)
            {
                stack_occupied -= _quantity;
            }
            else
            {
                stack_occupied -= _quantity;
            }
        }

        public bool IsFull()
        {
            if (stack_occupied < capacity)
            {
                return false;
            }
            else return true;
        }

        public bool IsEmpty()
        {
            if (stack_occupied <= 0)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// The live inventory sits in inventory_data, which DataToSave exposes to the save system and
    /// LoadElement replaces as a whole.
    /// </summary>
    public class InventoryManager : MonoBehaviour, SISaveElement
    {
        [SerializeField]
        private List<ObjectAsset> list_objects_at_intro;
        [SerializeField]
        private List<ObjectAsset> list_objects_at_normal;
        /// <summary>
        /// Awake reads this list once. Entries placed here by SetObjectsToAddAtBeginning after
        /// Awake has run are not added by this component.
        /// </summary>
        public List<ObjectAsset> list_obj_to_add=new List<ObjectAsset>();
        public List<InventorySlot> ListAllObjects
        {
            get
            {
                return inventory_data.list_objects;
            }
        }

        public InventoryEquipment Inventory_Equipment
        {
            get
            {
                return inventory_equipment;
            }
        }

        private InventoryData inventory_data = new InventoryData();
        private List<ObjectAsset> list_all_objects_assets = new List<ObjectAsset>();
        private InventoryEquipment inventory_equipment;




        //have parachute
        [Space]
        [SerializeField]
        ObjectAsset parachute_object_asset;
        /// <summary>
        /// Caches a positive answer only. Once the parachute has been seen, the getter stops
        /// searching, and only RemoveAllKeyObjects sets the flag back to false. The stick and
        /// guitar flags below work the same way.
        /// </summary>
        private bool has_parachute_in_inventory = false;
        public bool HasParachuteInInventory
        {
            get
            {
                if (has_parachute_in_inventory == false)
                {
                    if (HasEspecificObject(parachute_object_asset))
                    {
                        has_parachute_in_inventory = true;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                    return true;
            }
        }

        //have stick
        [SerializeField]
        ObjectAsset stick_object_asset;
        private bool has_stick_in_inventory = false;
        public bool HasStickInInventory
        {
            get
            {
                if (has_stick_in_inventory == false)
                {
                    if (HasEspecificObject(stick_object_asset))
                    {
                        has_stick_in_inventory = true;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                    return true;
            }
        }

        //has guitar in inventory
        [SerializeField]
        ObjectAsset guitar_asset;
        private bool has_guitar_in_inventory = false;
        public bool HasGuitarInInventory
        {
            get
            {
                if (has_guitar_in_inventory == false)
                {
                    if (HasEspecificObject(guitar_asset))
                    {
                        has_guitar_in_inventory = true;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                    return true;
            }
        }

        private string path_save;

        public SBaseSaveData DataToSave
        {
            get
            {
                return inventory_data;
            }
        }

        public bool CanBeModified { get; set; }

        /// <summary>
        /// Creates an InventoryEquipment if the GameObject lacks one. Null entries in
        /// list_obj_to_add are skipped.
        /// </summary>
        private void Awake()
        {
            Singleton.Instance.InventoryManager=this;
            inventory_equipment = GetComponent<InventoryEquipment>();
            if(inventory_equipment==null)
            {
                inventory_equipment=gameObject.AddComponent<InventoryEquipment>();
            }
            for(int i=0; i<list_obj_to_add.Count;i++)
            {
                if (list_obj_to_add[i] != null)
                {
                    AddObjectToInventory(list_obj_to_add[i].obj);
                }
            }
        }

		// Use this for initialization
		public void Start ()
        {
            // LoadElement and SaveElement both use this path, and SetAsLoadedData needs the assets
            // loaded on the next line. So loading works only after Start has run.
            path_save = Singleton.Instance.SaveManager.SavedataPath + "InventoryData.savegame";
            LoadAllObjectAssets();

            Singleton.Instance.TextManager.OnLanguageChanged.AddListener(RefreshLanguageDescriptions);
        }
	
		// Update is called once per frame
		public void Update ()
        {
	
		}



        private void RefreshLanguageDescriptions()
        {
            for(int i=0; i<inventory_data.list_objects.Count;i++)
            {
                inventory_data.list_objects[i].RefreshLetterDescription();
            }
        }

        private void LoadAllObjectAssets()
        {
            list_all_objects_assets.AddRange(Resources.LoadAll<ObjectAsset>("ObjectAssets"));
        }

        /// <summary>
        /// Returns the asset's own ObjectInventory for the first exact name match, or null if no
        /// asset has that name.
        /// </summary>
        private ObjectInventory GetObjectFromObjectAssetList(string _name_object)
        {
            for(int i=0; i<list_all_objects_assets.Count; i++)
            {
                if(string.Equals(_name_object,list_all_objects_assets[i].obj.name_object))
                {
                    return list_all_objects_assets[i].obj;
                }
            }
            return null;
        }

        /// <summary>
        /// A stackable item goes into the first slot with the same name that still has room. If
        /// every such slot is full, it opens a new slot holding one unit. For example, with
        /// max_capacity 3 and one slot already at 3, a fourth unit starts a second slot.
        /// </summary>
        public void AddObjectToInventory(ObjectInventory _object)
        {
            if(_object.is_stackable)
            {
                for(int i=0; i<inventory_data.list_objects.Count;i++)
                {
                    //object already exist
                    if(inventory_data.list_objects[i].ObjectInside.name_object==_object.name_object && inventory_data.list_objects[i].IsFull()==false)
                    {
                        inventory_data.list_objects[i].AddStack(1);   
                        return;
                    }
                }
                //create new slot
                CreateNewSlot(_object);

            }
            else
            {
                //crate new slot
                CreateNewSlot(_object);
            }
        }

        /// <summary>
        /// Removes the whole first slot with a matching name, whatever its stack count. It does not
        /// reset the cached has_..._in_inventory flags.
        /// </summary>
        public void RemoveObjectFromInventory(ObjectInventory _obj_to_remove)
        {
            if (HasEspecificObject(_obj_to_remove)==true)
            {
                for(int i=0; i<inventory_data.list_objects.Count; i++)
                {
                    if(inventory_data.list_objects[i].ObjectInside.name_object==_obj_to_remove.name_object)
                    {
                        inventory_data.list_objects.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        [ContextMenu("RemoveKeyObjects")]
        public void RemoveAllKeyObjects()
        {
            // Walks the list backwards so that RemoveAt does not shift an unchecked slot into the
            // index just visited.
            for(int i = inventory_data.list_objects.Count-1; i >= 0; i--)
            {
                if(inventory_data.list_objects[i].ObjectInside.type_object==TYPE_OBJECT_INVENTORY.KEY_OBJECT)
                {
                    inventory_data.list_objects.RemoveAt(i);
                }
            }
            has_guitar_in_inventory = false;
            has_parachute_in_inventory = false;
            has_stick_in_inventory = false;
        }

        /// <summary>
        /// Parts are numbered from 1. For example, part 3 sets bit 1 &lt;&lt; 2 = 4. With
        /// total_parts 3, the full mask built below is 1|2|4 = 7. When parts_collected equals 7 the
        /// item is marked completed, and if it has a completed_object, that item is added and the
        /// broken one removed. A missing broken item first gets a new slot.
        /// </summary>
        public void AddPartToBrokenObject(ObjectAsset _object, int _part_of_object)
        {
            if (HasEspecificObject(_object ) == false) //dont have the object, so you must create a new one
            {
                CreateNewSlot(_object.obj);
            }
            var this_object = GetSpecificObject(_object);
            // Changes the record inside the slot, so OnSerializing later picks up the new bits.
            int bit = (1 << (_part_of_object-1));
            this_object.parts_collected = this_object.parts_collected | bit ;
            //check if have all parts
            int all_parts = 0;
            for(int i=0;i<this_object.total_parts;i++)
            {
                all_parts = all_parts| (1<<i);
            }
            if(this_object.parts_collected==all_parts)
            {
                Debug.Log("Object is completed");
                this_object.is_completed = true;
                if (this_object.completed_object != null)
                {
                    AddObjectToInventory(this_object.completed_object.obj);
                    RemoveObjectFromInventory(this_object);
                }
            }
        }

        /// <summary>
        /// A slot not in the list is ignored. If the reduction would bring the count to zero or
        /// below, the slot is removed instead of being reduced.
        /// </summary>
        public void ReduceStack(InventorySlot _slot, int _quantity)
        {
            if(inventory_data.list_objects.Contains(_slot))
            {
                if(inventory_data.list_objects[inventory_data.list_objects.IndexOf(_slot)].StackOccupied - _quantity<=0)
                {
                    inventory_data.list_objects.Remove(_slot);
                }
                else
                {
                    inventory_data.list_objects[inventory_data.list_objects.IndexOf(_slot)].ReduceStack(_quantity);
                }

                return;
            }
        }
        /// <summary>
        /// Matches on the slot's ObjectInside instance, not on the name, so the caller should pass
        /// an object taken from a slot, such as a GetSpecificObject result.
        /// </summary>
        public void ReduceStack(ObjectInventory _obj, int _quantity)
        {
            for(int i=0; i<inventory_data.list_objects.Count;i++)
            {
                if(inventory_data.list_objects[i].ObjectInside==_obj)
                {
                    if(inventory_data.list_objects[i].StackOccupied-_quantity<=0)
                    {
                        inventory_data.list_objects[i].ReduceStack(_quantity);
                        inventory_data.list_objects.Remove(inventory_data.list_objects[i]);
                    }
                    else
                    {
                        inventory_data.list_objects[i].ReduceStack(_quantity);
                    }
                    return;
                }
            }
        }

        private void CreateNewSlot(ObjectInventory _obj)
        {
            // Each new slot starts with exactly one unit.
            InventorySlot new_slot = new InventorySlot();
            new_slot.SetObject(_obj);
            new_slot.AddStack(1);
            inventory_data.list_objects.Add(new_slot);
        }

        /// <summary>
        /// Returns a new list whose slots are the same objects as in the inventory.
        /// </summary>
        public List<InventorySlot> GetAllObjectsOfType(TYPE_OBJECT_INVENTORY _type)
        {
            List<InventorySlot> list_required = new List<InventorySlot>();
            for (int i = 0; i < inventory_data.list_objects.Count; i++)
            {
                if (inventory_data.list_objects[i].ObjectInside.GetTypeInventory() == _type)
                {
                    list_required.Add(inventory_data.list_objects[i]);
                }
            }
            return list_required;

        }

        public ObjectInventory GetSpecificObject(ObjectAsset _obj_asset)
        {
            return GetSpecificObject(_obj_asset.obj);
        }

        /// <summary>
        /// Returns the record held in the first slot with the same name, so changes to it change
        /// the inventory. Returns null if no slot has that name.
        /// </summary>
        public ObjectInventory GetSpecificObject(ObjectInventory _obj)
        {
            for (int i = 0; i < inventory_data.list_objects.Count; i++)
            {
                if (inventory_data.list_objects[i].ObjectInside.name_object == _obj.name_object)
                {
                    return inventory_data.list_objects[i].ObjectInside;
                }
            }
            return null;
        }

        public bool HasEspecificObject(ObjectAsset _obj)
        {
            return HasEspecificObject(_obj.obj);
        }
        public bool HasEspecificObject(ObjectInventory _obj)
        {
            for (int i = 0; i < inventory_data.list_objects.Count; i++)
            {
                if (inventory_data.list_objects[i].ObjectInside.name_object == _obj.name_object)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes any earlier file, then writes the whole InventoryData. Each slot's OnSerializing
        /// hook runs during Serialize.
        /// </summary>
        public void SaveElement()
        {
            BinaryFormatter bf = new BinaryFormatter();
            File.Delete(path_save);
            FileStream file = File.Create(path_save);
            bf.Serialize(file, inventory_data);
            file.Close();
        }
        /// <summary>
        /// Without a save file the current inventory is kept as it is. With one, the whole list is
        /// replaced and then each item record is rebuilt.
        /// </summary>
        public void LoadElement()
        {
            
            if (File.Exists(path_save))
            {
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(path_save, FileMode.Open);
                SBaseSaveData data_loaded = (SBaseSaveData)bf.Deserialize(file);
                file.Close();
                inventory_data =(InventoryData)data_loaded;
                SetAsLoadedData();
            }


        }

        /// <summary>
        /// Rebuilds each slot's record from the asset with the saved name. The ObjectInside setter
        /// brings back the parts bitmask, and the letter text is then refreshed.
        /// </summary>
        private void SetAsLoadedData()
        {
            for(int i=0;i<inventory_data.list_objects.Count;i++)
            {
                inventory_data.list_objects[i].ObjectInside = GetObjectFromObjectAssetList(inventory_data.list_objects[i].name_obj_inside);
                inventory_data.list_objects[i].RefreshLetterDescription();
            }
        }

        /// <summary>
        /// Clears and refills list_obj_to_add, using the intro list for GAME_STATE.INTRO and the
        /// normal list for any other state.
        /// </summary>
        public void SetObjectsToAddAtBeginning(GAME_STATE _state)
        {
            list_obj_to_add.Clear();
            if(_state==GAME_STATE.INTRO)
            {
                for (int i = 0; i < list_objects_at_intro.Count; i++)
                {
                    list_obj_to_add.Add(list_objects_at_intro[i]);
                }
            }
            else
            {
                for (int i = 0; i < list_objects_at_normal.Count; i++)
                {
                    list_obj_to_add.Add(list_objects_at_normal[i]);
                }
            }
        }
    }

    [System.Serializable]
    public class InventoryData : SBaseSaveData
    {
        /// <summary>
        /// The only saved data: every slot, each keeping its serialized fields but no item record.
        /// </summary>
        public List<InventorySlot> list_objects = new List<InventorySlot>();
    }
}
