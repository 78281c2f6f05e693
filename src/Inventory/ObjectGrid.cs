using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Inventory
{

    /// <summary>
    /// Grid of inventory slot buttons cloned from the first child; only the KEY_OBJECT grid
    /// registers itself with the inventory menu.
    /// </summary>
    public class ObjectGrid : MonoBehaviour
    {
        //Prefab a instanciar
        private GameObject prefab_button_container;

        private Sprite empty_image;

        //Size en X y en Y 
        public int size_x;
        public int size_y;

        //Seleccionado que enseñamos
        private GridIconButton selected;

        //Referencia al script del display 
        public ObjectDisplay object_display;

        //Referencia a la lista de objectos 
        public List<ObjectInventory> list_objects = new List<ObjectInventory>();

        //Buttons instanciados 
        private List<GridIconButton> list_buttons = new List<GridIconButton>();

        public List<ObjectAsset> list_test_obj = new List<ObjectAsset>();

        private GridLayoutGroup grid_group;

        public float offset = 10;

        [SerializeField]
        private TYPE_OBJECT_INVENTORY type_grid = TYPE_OBJECT_INVENTORY.TOOL;


        public GridIconButton SelectedIconButton
        {
            get
            {
                return selected;
            }
        }

        // Use this for initialization
        void Awake()
        {
            if (type_grid == TYPE_OBJECT_INVENTORY.KEY_OBJECT)
            {
                Singleton.Instance.InventoryMenu.ObjectGrid = this;
            }

            // The first child is the template; it must exist before CreateGrid runs or GetChild
            // throws.
            prefab_button_container = transform.GetChild(0).gameObject;
            empty_image =Singleton.Instance.UI_Manager.empty;
            grid_group = GetComponent<GridLayoutGroup>();
            // CreateGrid reads empty_image, so it has to be fetched before this call.
            CreateGrid();
            empty_image = Singleton.Instance.UI_Manager.empty;
            
        }
        void Start()
        {

        }

        /// <summary>
        /// Builds size_x * size_y buttons, e.g. 4 by 3 gives 12, in the order the nested loops run;
        /// list_buttons keeps that order.
        /// </summary>
        public void CreateGrid()
        {
            // The template is switched on so clones start active, then switched off again at the
            // end so it never shows as a slot.
            prefab_button_container.SetActive(true);

            object_display.EmptyImage = empty_image;

            //Creamos la grid
            for (int x = 0; x < size_x; x++)
            {
                for (int y = 0; y < size_y; y++)
                {
                    //Instanciamos un prefab de boton 
                    var go = Instantiate(prefab_button_container);

                    // Parenting to this object puts each clone under the GridLayoutGroup, which
                    // then places it.
                    go.transform.SetParent(transform);

                    // Scale, rotation and position are reset because SetParent keeps world values
                    // and could leave odd scale or tilt.
                    go.transform.localScale = new Vector3(1, 1, 1);

                    go.GetComponent<RectTransform>().rotation = Quaternion.identity;

                    go.GetComponent<RectTransform>().position = Vector3.zero;

                    var but = go.GetComponentInChildren<GridIconButton>();

                    // Clones without a GridIconButton in their children are left in the hierarchy
                    // but never tracked, navigated or cleared.
                    if (but != null)
                    {
                        //Asignamos un nombre
                        but.name = "Button_" + x + "_" + y + "type_" + type_grid.ToString();

                        //Asignamos que sea un espacio vacio inicialmente 
                        but.InventorySlot = null;

                        //Asignamos al evento de seleccionar un objeto en este caso el que llamara al display 
                        but.OnSelected.AddListener(OnObjectSelected);

                        //Lo añadimos a la lista de botones
                        list_buttons.Add(but);

                        //Asignamos la que no tiene nada 
                        but.Empty = empty_image;

                        //Actualizamos la imagen 
                        but.Refresh();
                    }
                }
            }

            prefab_button_container.SetActive(false);
        }


        /// <summary>
        /// Actualiza la navegación por la grid 
        /// </summary>
        private void UpdateGridNavigation()
        {
            //Inicializamos 
            Selectable selectable = null;

            //Reseteamos la navegación de todos los botones
            for (int i = 0; i < list_buttons.Count; ++i)
                list_buttons[i].navigation = UnityEngine.UI.Navigation.defaultNavigation;

            // For each direction, a neighbour slot that holds an item is used as is; an empty slot
            // or a missing or foreign neighbour starts a search the opposite way.
            for (int i = 0; i < list_buttons.Count; ++i)
            {
                Navigation nav = new Navigation();
                nav.mode = Navigation.Mode.Explicit;

                //UI query
                selectable = list_buttons[i].FindSelectableOnDown();
                if (selectable == null)
                {
                    //Target down is out of the grid
                    nav.selectOnDown = RecursiveSearch(new Vector3(0, 1, 0), list_buttons[i], list_buttons[i]);
                }
                else if (selectable is GridIconButton)
                {
                    //Is a importan button 
                    GridIconButton slot = ((GridIconButton)selectable);

                    if (slot.InventorySlot == null)//The button is empty 
                    {
                        nav.selectOnDown = RecursiveSearch(new Vector3(0, 1, 0), list_buttons[i], list_buttons[i]);
                    }
                    else
                    {
                        nav.selectOnDown = selectable;
                    }

                }
                else
                {
                    //Es un boton que no estaba en la lista 
                    nav.selectOnDown = RecursiveSearch(new Vector3(0, 1, 0), list_buttons[i], list_buttons[i]);
                }

                //UI query
                selectable = list_buttons[i].FindSelectableOnLeft();
                if (selectable == null)
                {
                    //Target left is out of the grid
                    nav.selectOnLeft = RecursiveSearch(new Vector3(1, 0, 0), list_buttons[i], list_buttons[i]);
                }
                else if (selectable is GridIconButton)
                {
                    //Es un boton de la lista 
                    GridIconButton slot = ((GridIconButton)selectable);
                    if (slot.InventorySlot == null)//The button is empty 
                    {
                        nav.selectOnLeft = RecursiveSearch(new Vector3(1, 0, 0), list_buttons[i], list_buttons[i]);
                    }
                    else
                    {
                        nav.selectOnLeft = selectable;
                    }
                }
                else
                {
                    //Es un boton que no estaba en la lista 
                    nav.selectOnLeft = RecursiveSearch(new Vector3(1, 0, 0), list_buttons[i], list_buttons[i]);
                }

                //UI query
                selectable = list_buttons[i].FindSelectableOnRight();
                if (selectable == null)
                {
                    //Target right is out of the grid
                    nav.selectOnRight = RecursiveSearch(new Vector3(-1, 0, 0), list_buttons[i], list_buttons[i]);
                }
                else if (selectable is GridIconButton)
                {
                    //Es un boton de la lista 
                    GridIconButton slot = ((GridIconButton)selectable);
                    if (slot.InventorySlot == null)//The button is empty 
                    {
                        nav.selectOnRight = RecursiveSearch(new Vector3(-1, 0, 0), list_buttons[i], list_buttons[i]);
                    }
                    else
                    {
                        nav.selectOnRight = selectable;
                    }
                }
                else
                {
                    //Es un boton que no estaba en la lista 
                    nav.selectOnRight = RecursiveSearch(new Vector3(-1, 0, 0), list_buttons[i], list_buttons[i]);
                }

                //UI query
                selectable = list_buttons[i].FindSelectableOnUp();
                if (selectable == null)
                {
                    //Target up is out of the grid
                    nav.selectOnUp = RecursiveSearch(new Vector3(0, -1, 0), list_buttons[i], list_buttons[i]);
                }
                else if (selectable is GridIconButton)
                {
                    //Es un boton de la lista 
                    GridIconButton slot = ((GridIconButton)selectable);
                    if (slot.InventorySlot == null)//The button is empty 
                    {
                        nav.selectOnUp = RecursiveSearch(new Vector3(0, -1, 0), list_buttons[i], list_buttons[i]);
                    }
                    else
                    {
                        nav.selectOnUp = selectable;
                    }
                }
                else
                {
                    //Es un boton que no estaba en la lista 
                    nav.selectOnUp = RecursiveSearch(new Vector3(0, -1, 0), list_buttons[i], list_buttons[i]);
                }

                list_buttons[i].navigation = nav;

            }

            // Ends any pending RutineNavigation so it does not overwrite the links just set.
            StopAllCoroutines();
        }

        /// <summary>
        /// Navegación propia
        /// </summary>
        private void UpdateGridNavigationOwn()
        {
            for (int i = 0; i < list_buttons.Count; ++i)
            {
                Navigation nav = new Navigation();
                nav.mode = Navigation.Mode.Explicit;

                //Miramos izquierda
                //UI query
                if ((i % (size_x)) != 0)
                {
                    //Nos mantenemos en el rango  
                    nav.selectOnLeft = list_buttons[i - 1];
                }

                //Miramos derecha 
                //UI query
                if (((i + 1) % (size_x)) != 0)
                {
                    //Nos mantenemos en el rango  
                    if (i < size_y * size_x - 1)
                        nav.selectOnRight = list_buttons[i + 1];
                }
                //Miramos arriba                
                if (i >= size_x)
                {
                    //Nos mantenemos en el rango  
                    nav.selectOnUp = list_buttons[i - size_x];
                }
                //Miramos abajo 
                if (i < size_x * (size_y - 1))
                {
                    //Nos mantenemos en el rango  
                    nav.selectOnDown = list_buttons[i + size_x];
                }
                list_buttons[i].navigation = nav;
            }

           
        }


        //recursive find selectables outside the grid
        Selectable RecursiveSearch(Vector3 _dir, Selectable _sel, Selectable _root)
        {
            //búsqueda recursiva en sentido contrario a la navegación actual para encontrar el índice tal que se mantenga en el rango.
            Selectable New_sel = _sel.FindSelectable(_dir);

            //Analizamos el tipo 
            Inventory.GridIconButton button_ele = null;
            if (New_sel is GridIconButton)
                button_ele =  (Inventory.GridIconButton)New_sel;
            
            //1: No hay hijo, que fuera de la lista 
            if (New_sel == null || !(New_sel is GridIconButton))
            {
                return _sel;
            }
            else if (button_ele != null && button_ele.InventorySlot == null)
            {
                //Si estamos buscando el primer elemento y el primer elemento no tiene ningún inventory slot, entonces 
                //el primer elemento es donde estamos actualmente 
                return _sel;
            }
            else if (New_sel == _root)
            {
                return null;
            }


            //return recursive call
            return RecursiveSearch(_dir, New_sel, _root);
        }

        public void ClearButtons()
        {
            //Borramos todos los objetos del inventory slot 
            for (int i = 0; i < list_buttons.Count; i++)
            {
                list_buttons[i].Clear();
                list_buttons[i].Refresh();
            }
        }

        void ResetPositionAndRotationButtons()
        {
            //Reseteamos la posición y rotación de los botones 
            for (int i = 0; i < list_buttons.Count; i++)
            {
                Vector3 p_local = list_buttons[i].transform.parent.parent.GetComponent<RectTransform>().localPosition;
                p_local.z = 0;
                list_buttons[i].transform.parent.parent.GetComponent<RectTransform>().localPosition = p_local;
                list_buttons[i].transform.parent.parent.GetComponent<RectTransform>().localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Fills slots in order; items beyond the number of buttons are dropped. An empty grid (no
        /// buttons) makes the list_buttons[0] access below throw.
        /// </summary>
        public void SetGrid(List<InventorySlot> _list_objects)
        {
            ResetPositionAndRotationButtons();
            // Selection is cleared before refreshing so the event system does not keep a button
            // whose contents are about to change.
            EventSystem.current.SetSelectedGameObject(null);
            ClearButtons();

            for (int i = 0; i < _list_objects.Count; i++)
            {
                if (i >= list_buttons.Count)
                    break;

                list_buttons[i].InventorySlot = _list_objects[i];

                list_buttons[i].Refresh();

            }
            //Seleccionamos el primero        
            list_buttons[0].Select();
            selected = list_buttons[0];
            EventSystem.current.SetSelectedGameObject(selected.gameObject);

            // Navigation is rebuilt after a frame plus 0.2 s, letting the layout group place the
            // refreshed buttons first.
            StartCoroutine(RutineNavigation());
        }


        IEnumerator RutineNavigation()
        {
            yield return null;
            yield return new WaitForSeconds(.2f);


            UpdateGridNavigationOwn();
        }


     

        int GetLinearIndex(Vector2 _pos)
        {
            // Row-major: with constraintCount 4, position (x 1, y 2) maps to 2 * 4 + 1 = 9.
            int index_c = (int)_pos.y * grid_group.constraintCount;
            index_c += (int)_pos.x;

            return index_c;
        }

        Vector2 GetPosFromLinear(GridIconButton _button)
        {
            int index = list_buttons.IndexOf(_button);
            int col = grid_group.constraintCount;

            // Inverse of GetLinearIndex: index 9 with 4 columns gives x 1, y 2. An unknown button
            // gives index -1.
            Vector2 pos = new Vector2() { x = index % col, y = index / col };

            return pos;
        }


        /// <summary>
        /// Devuelve el objecto seleccionado por el puntero 
        /// </summary>
        /// <returns></returns>
        ObjectInventory ReturnSelectedObject()
        {
            // Assumes selected is set; calling this before any selection throws.
            if (selected.InventorySlot != null)
            {
                return selected.InventorySlot.ObjectInside;

            }

            return null;
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SelectFirst()
        {
            //Seleccionamos el primero        
            list_buttons[0].Select();
            selected = list_buttons[0];
            EventSystem.current.SetSelectedGameObject(selected.gameObject);
        }

        /// <summary>
        /// Moves along the navigation links; empty slots are refused and the selection stays put.
        /// </summary>
        public void Move(DIRECTIONS _direction)
        {
            //delegado a event system.
            Selectable next = null;
            switch (_direction)
            {
                case DIRECTIONS.LEFT:
                    next = selected.FindSelectableOnLeft();
                    break;
                case DIRECTIONS.RIGHT:
                    next = selected.FindSelectableOnRight();
                    break;
                case DIRECTIONS.UP:
                    next = selected.FindSelectableOnUp();
                    break;
                case DIRECTIONS.DOWN:
                    next = selected.FindSelectableOnDown();
                    break;
                default:
                    next = null;
                    break;
            }


            // A link back to the current button marks the edge; the menu decides through stop
            // whether movement carries on.
            if (next == selected)
            {
                //Estamos en el extremo, no hay más objetos en esa grid 
                bool stop = false;
                Singleton.Instance.InventoryMenu.ReachFinal(_direction, out stop);
                if(!stop)
                    return;
            }


            //Si es un boton entonces lo marcamos como seleccionado y delegamos a event system
            if (next is GridIconButton)
            {
                GridIconButton button = (GridIconButton)next;

                //Buscar si  esta el boton que estamos pulsando enganchado a nada, en el caso de que no, es un botón vacio
                //y es necesario elegir otro 
                if (button.InventorySlot == null)
                {
                    return;
                }


                if (selected != null)
                    selected.HighLightOnSelected(false);
                selected = (GridIconButton)next;
                EventSystem.current.SetSelectedGameObject(selected.gameObject);

                // Landing on an item switches the screen to the grid of that item's type.
                if (button.InventorySlot.ObjectInside.type_object == TYPE_OBJECT_INVENTORY.KEY_OBJECT)
                {
                    Singleton.Instance.InventoryMenu.ActualScreen.ChangeToGrid(TYPE_OBJECT_INVENTORY.KEY_OBJECT);
                }
                else if (button.InventorySlot.ObjectInside.type_object == TYPE_OBJECT_INVENTORY.TOOL)
                {
                    Singleton.Instance.InventoryMenu.ActualScreen.ChangeToGrid(TYPE_OBJECT_INVENTORY.TOOL);
                }
                return;
            }
            else
            {
                Debug.Log("Debug down return");
            }

            //Si el la opción es null ,no se cambia nada 
            if (next != null && next is GridIconButton)
            {
                selected = (GridIconButton)next;
                EventSystem.current.SetSelectedGameObject(selected.gameObject);
            }
        }

        //Evento cuando se selecciona cada objeto
        void OnObjectSelected(Selectable _selected)
        {
            // Only one button is highlighted at a time: the old one is turned off before the new
            // one is stored.
            if (selected != null)
                selected.HighLightOnSelected(false);

            selected = ((GridIconButton)_selected);
            selected.HighLightOnSelected(true);

            var object_s = ReturnSelectedObject();

            if (object_s != null)
            {
                //Se lo decimos al display 
                 object_display.SetSelectedObject(object_s);

            }
            else
            {

                object_display.Clear();
            }
        }
    }

    /// <summary>
    /// Serialized item data; SetAsOther copies every field except tab_linked.
    /// </summary>
    [Serializable]
    public class ObjectInventory
    {
        [SerializeField]
        public TYPE_OBJECT_INVENTORY type_object;



        [SerializeField]
        public string name_object;

        [SerializeField]
        public string description;

        [SerializeField]
        public Sprite object_icon;

        [SerializeField]
        public bool is_stackable;

        [SerializeField]
        public int max_capacity;

        [SerializeField]
        public GameObject go_picked;

        [SerializeField]
        public string name_script_obj;

        [SerializeField]
        public GameObject ghost_prefab;

        [SerializeField]
        public GameObject linked_obj;

        [SerializeField]
        public GameObject carry_object;


        public bool is_broken_object;

        // Número de partes disponibles al cojer el objeto
        public int total_parts;

        // Número de partes del objeto que hay en el camino
        public int parts_collected;

        //Cuando es un objeto que se construye poco a poco
        public bool is_completed;
        public ObjectAsset completed_object;

        //Cuando es un objeto que es parte de uno en más trozos
        public ObjectAsset broken_obj_linked;
        public int part_of_broken_obj;

        //Cuando es una carta diferenciada por id
        public int id_letter_camp;

        //////DOCUMENTS PROPERTIES
        [SerializeField]
        public TYPE_DOCUMENT type_document;
        public string fruit_emoji;
        public SSong tab_linked = null;

        public TYPE_OBJECT_INVENTORY GetTypeInventory()
        {
            return type_object;
        }

        public void OnCustomGUI()
        {

        }

        /// <summary>
        /// parts_collected is a bit mask over the first total_parts bits; e.g. total_parts 4 and
        /// mask 0b1011 give 3 parts.
        /// </summary>
        public int GetPartsCollected()
        {
            int piece_count = 0;

            for (int i = 0; i < total_parts; i++)
            {
                // Bits at or above total_parts are not counted.
                if ((1 << i & parts_collected) != 0)
                    piece_count++;
            }

            return piece_count;
        }

        public void SetAsOther(ObjectInventory _other)
        {
            type_object = _other.type_object;
            name_object = _other.name_object;
            description = _other.description;
            object_icon = _other.object_icon;
            is_stackable = _other.is_stackable;
            max_capacity = _other.max_capacity;
            go_picked = _other.go_picked;
            name_script_obj = _other.name_script_obj;
            ghost_prefab = _other.ghost_prefab;
            linked_obj = _other.linked_obj;
            carry_object = _other.carry_object;
            is_broken_object = _other.is_broken_object;
            total_parts = _other.total_parts;
            parts_collected = _other.parts_collected;
            is_completed = _other.is_completed;
            completed_object = _other.completed_object;
            broken_obj_linked = _other.broken_obj_linked;
            part_of_broken_obj = _other.part_of_broken_obj;
            type_document = _other.type_document;
            fruit_emoji = _other.fruit_emoji;
            id_letter_camp = _other.id_letter_camp;
        }
    }



}
