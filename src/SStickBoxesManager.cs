using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Builds the root tree of a connected group of boxes: each box's RootedBox points at the box
/// holding it up. Registers itself on the singleton in Awake.
/// </summary>
public class SStickBoxesManager : MonoBehaviour {
    [SerializeField]
    public float max_velocity = 10;

    //Loading UP------------------------------------
    private SBaseBox box_check;//para una caja dentro del for más grande. que es el que busca recursivamente
    private SBaseBox box_initial;
    private List<SBaseBox> list_boxes_affected_by_taken = new List<SBaseBox>();
    private List<SBaseBox> list_boxes_checked_valid = new List<SBaseBox>();
    //Dictionaries for list types
    private Dictionary<SBaseBox, List<SBaseBox>> dic_boxes_neighbours = new Dictionary<SBaseBox, List<SBaseBox>>();
    /// <summary>
    /// Root each affected box had before the pass, so it can be restored when the pass leaves it
    /// null.
    /// </summary>
    private Dictionary<SBaseBox, SBaseBox> dic_previous_root_in_affected = new Dictionary<SBaseBox, SBaseBox>();

    #region BOX SET ROOT
    //Root:
    private bool ignore_box_taken;
    private bool has_to_reasign_previous_roots = false;
    private List<SBaseBox> list_boxes_check_rooted = new List<SBaseBox>();
    /// <summary>
    /// Fixed boxes act as roots: they are added but their neighbours are not walked further from
    /// them.
    /// </summary>
    private List<SBaseBox> list_boxes_fixed_founded = new List<SBaseBox>();//para comprobar en fixed si los vecinos han sido testeados para podar esa rama
    private bool treat__box_from_as_fixed;
    #endregion

    void Awake() {
        Singleton.Instance.StickyBoxManager = this;
    }

    #region STICK TO BOX TOOLS
    void ResetData() {
        list_boxes_affected_by_taken.Clear();
        list_boxes_fixed_founded.Clear();
        list_boxes_checked_valid.Clear();
        list_boxes_check_rooted.Clear();
        dic_boxes_neighbours.Clear();
        dic_previous_root_in_affected.Clear();
    }
    /// <summary>
    /// Recibe la caja que hay que establecer como root. Siempre recursivamente.
    /// </summary>
    public void SetRootInStructure(SBaseBox _box_from, bool _ignore_box_from = true, bool _has_to_reasign_previous_roots = true, bool _treat__box_from_as_fixed = false) {
        // These fields drive the recursive helpers, so they must be set before
        // AddBoxAffectedRecursively runs.
        box_initial = _box_from;
        ignore_box_taken = _ignore_box_from;
        has_to_reasign_previous_roots = _has_to_reasign_previous_roots;
        treat__box_from_as_fixed = _treat__box_from_as_fixed;
        //Reiniciando todo
        ResetData();

        // Fills the affected list, the fixed list and the neighbour dictionary for every box
        // reached.
        AddBoxAffectedRecursively(_box_from);

        // A lone box, or none, has no structure to rebuild, so roots are left untouched.
        if (list_boxes_affected_by_taken.Count == 0 || list_boxes_affected_by_taken.Count == 1) {
            return;
        }
		      

        //Cogiendo las cajas previas anteriores
        for (int i = 0; i < list_boxes_affected_by_taken.Count; i++) {
            // Must be recorded before the roots are cleared below; Add throws on a duplicate key,
            // so each box must appear once in the affected list.
            dic_previous_root_in_affected.Add(list_boxes_affected_by_taken[i], list_boxes_affected_by_taken[i].RootedBox);
        }

        //Ahora sacamos las distintas fixed. en cada una establecemos una root que sea el jugador.
        //tambien dejamos a null las otras root.
        for (int i = 0; i < list_boxes_affected_by_taken.Count; i++) {
            //la sacamos de la root anterior a null
            list_boxes_affected_by_taken[i].RootedBox = null;
        }

        // Roots grow outward from every fixed box first. The visited list is cleared per fixed box
        // so each can claim boxes not yet validated from another.
        for (int i = 0; i < list_boxes_fixed_founded.Count; i++) {
            list_boxes_check_rooted.Clear();
            SetRootRecursively(list_boxes_fixed_founded[i]);
        }
        
        //set root in investigated neighboors to this box
        for (int i = 0; i < dic_boxes_neighbours[_box_from].Count; i++) {
            if (!list_boxes_check_rooted.Contains(dic_boxes_neighbours[_box_from][i])) {
                SetRootRecursively(dic_boxes_neighbours[_box_from][i]);
            }
        }

        //hay algunos casos donde las cajas se han quedado root null
        //por ejemplo al ponerlas encima de una que sostiene una viento
        if (has_to_reasign_previous_roots) {
            // Restores previous roots for boxes the passes above left null, such as boxes resting
            // on one held by wind.
            CheckIfBoxesRootAreNullAfterLogic();
        }
        
    }

    #region ROOTING SECTION
    /// <summary>
    /// buscamos las que hay que coger como affected
    /// </summary>
    void AddBoxAffectedRecursively(SBaseBox _box_from) {
        // When ignore_box_taken is set, the starting box is never treated as fixed, so the walk
        // continues through it.
        bool box_is_cube_initial = false;

        if (ignore_box_taken && _box_from == box_initial)
            box_is_cube_initial = true;

        // With treat__box_from_as_fixed set, every box reached is handled as fixed, so the walk
        // stops at the first box and only adds its direct neighbours.
        if ( (BoxIsFixed(_box_from) && !box_is_cube_initial) || treat__box_from_as_fixed) {
            if (!list_boxes_fixed_founded.Contains(_box_from)) {
                list_boxes_fixed_founded.Add(_box_from);

                list_boxes_affected_by_taken.Add(_box_from);
                AddBoxesAroundToAffected(_box_from);
                // Neighbours of a fixed box are added as affected but not recursed into.
                dic_boxes_neighbours.Add(_box_from, GetBoxesAround(_box_from));
            }

            //esta es una caja fixed. no hay que iterar hacia sus vecinos. seria la raiz
        } else {
            list_boxes_affected_by_taken.Add(_box_from);

            dic_boxes_neighbours.Add(_box_from, GetBoxesAround(_box_from));
            for (int i = 0; i < dic_boxes_neighbours[_box_from].Count; i++) {
                //iterate to neighboors
                box_check = dic_boxes_neighbours[_box_from][i];
                // Skipping boxes already listed keeps the walk from looping in a cyclic group.
                if (!list_boxes_affected_by_taken.Contains(box_check) && !list_boxes_fixed_founded.Contains(box_check)) {
                    AddBoxAffectedRecursively(box_check);
                }
            }
        }
    }

    /// <summary>
    /// le pasamos la caja que hay que buscar la root desde arriba
    /// </summary>
    void SetRootRecursively(SBaseBox _box_from) {
        // The visited check makes each box take its root once per pass and stops cycles.
        if (list_boxes_check_rooted.Contains(_box_from))
            return;//ya ha sido mirada

        list_boxes_check_rooted.Add(_box_from);

        // Boxes added only as neighbours of a fixed box have no dictionary entry, so the tree
        // stops at them.
        if (!dic_boxes_neighbours.ContainsKey(_box_from))
            return;//no tiene vecinos

        //establecemos la root de cada una. si la validacion es buena empezamos a establecer ahi su root tambien
        for (int i = 0; i < dic_boxes_neighbours[_box_from].Count; i++) {
            if (!list_boxes_check_rooted.Contains(dic_boxes_neighbours[_box_from][i]) && BoxIsValidRoot(dic_boxes_neighbours[_box_from][i], _box_from)) {

                // The neighbour is held by this box and becomes kinematic before its own
                // neighbours are visited.
                dic_boxes_neighbours[_box_from][i].RootedBox = _box_from;
                dic_boxes_neighbours[_box_from][i].EnableKinematic();
                SetRootRecursively(dic_boxes_neighbours[_box_from][i]);
            }
        }

    }



    #endregion
    #region VALIDATION SECTION
    /// <summary>
    /// Código para comprobar si las 2 cajas pueden relacionar la root. (usando fisica). Está basado en la posicion de cada una y la direccion en que está.
    /// Lo que hacemos es miramos la posicion relativa de esta caja comparada con la caja root aportada. si suponiendo que la queremos en el aire o sea
    /// arriba de nuestra caja da mayor que 0.9 tenemos casi diectamente arriba la caja. Si es abajo tenemos positivo el vector normalizado hacia abajo
    /// </summary>
    /// <param name="_box_check">Caja que estamos analizando en la estructura se podria decir</param>
    /// <param name="_box_to_be_root">Caja aportada que sería candidata a root de la otra caja</param>
    bool BoxIsValidRoot(SBaseBox _box_check, SBaseBox _box_to_be_root) {
        //Hay que checkear inicialmente quien tiene la root
        bool is_up = false;
        bool is_down = false;
		
        // Uses a unit vector only because neighbours sit about one unit apart; a dot of 0.9 or
        // more means nearly straight above or below.
        Vector3 vec_box_check_to_root = _box_check.Center - _box_to_be_root.Center;
        if (Vector3.Dot(Vector3.up, vec_box_check_to_root) >= 0.9f) {
            is_up = true;
        } else if (Vector3.Dot(Vector3.down, vec_box_check_to_root) >= 0.9f) {
            is_down = true;
        }

        //check for wind box actions and box
        if ((is_up || is_down) && _box_check is SWindBox) {
            // Wind boxes straight above or below may refuse a root regardless of the box types
            // that follow.
            if (!IsValidWindExceptions(_box_check, _box_to_be_root, vec_box_check_to_root))
                return false;
        }




        if (_box_to_be_root is SStickyBox) {

            //Exceptions for viento box and stuck to ceiling
            if (_box_check is SWindBox) {
                if (is_up || is_down) {//seria problemático meter esto fuera solo cuando se apunta hacia abajo o hacia arriba (pero no hacia los lados)
                    if (!IsValidWindExceptions(_box_check, _box_to_be_root, vec_box_check_to_root))
						
                        return false;
                }
            }
            //Exceptions for constructible and sticky box
            #region SPECIFIC CONSTRUCTIBLE AND STICKY BOXES

            SStickyBox sticky_box_to_be_root = _box_to_be_root.GetComponent<SStickyBox>();

            // A sticky root that already has a root passes its own root on to the box being
            // checked.
            if (_box_to_be_root.RootedBox != null) {//la caja ya tiene root del jugador se propaga la root hacia delante tambien
                return true;
            }

            if (sticky_box_to_be_root.ListBoxesStickedToMe.Contains(_box_check)) {
                return true;
            }

            if (_box_to_be_root.IsStickedToSpecificBox(sticky_box_to_be_root)) {
                return true;
            }

            if (list_boxes_fixed_founded.Contains(_box_to_be_root)) {
                return true;
            }

            if (sticky_box_to_be_root.IsStickedToWall) {
                return true;
            }
			
            #endregion

        } else if (_box_check is SStickyBox) {
            SStickyBox sticky_box_to_check = _box_check.GetComponent<SStickyBox>();

            if (_box_check.RootedBox != null) {//la caja ya tiene root del jugador se propaga la root hacia delante tambien
                return true;
            }

            // A box hanging from the sticky box is only held when the chain of roots under it ends
            // at a fixed box; otherwise it is left to fall.
            if (is_down && sticky_box_to_check.ListBoxesStickedToMe.Contains(_box_to_be_root)) {
                //Comprueba que esta pegada a la caja root a la de abajo. si lo está y además
                //consideramos que la caja de arriba tiene fixed diremos que lo tiene por ello.
                //de esta manera evitamos que se caiga una caja de arriba si la caja de debajo esta fixed_position
                SBaseBox final_root = _box_to_be_root.RecursiveRoot(_box_to_be_root, 0);//le pasamos cualquier caja y la tonteria del indice
                if (BoxIsFixed(final_root)) {
                    return true;
                } else {
                    Debug.Log("Box stick ");

                    return false;
                }
            }

            if (_box_to_be_root.IsStickedToSpecificBox(sticky_box_to_check)) {
                return true;
            }
            if (list_boxes_fixed_founded.Contains(_box_check)) {
                return true;
            }
        }

        // With no special case matched, a box sitting on top of the candidate takes it as root;
        // sideways and below do not.
        if (is_up) {//si está cojiendo de las de arriba por defecto las coge de root
            return true;
        }

        //siendo otro tipo id
        return false;
    }

    /// <summary>
    /// Funcion para checkear si se cumple algún tipo de excepción en cuanto a los tipos de cajas del tipo viento
    /// </summary>
    bool IsValidWindExceptions(SBaseBox _box_check, SBaseBox _box_to_root, Vector3 _vec_from_valid_to_check) {
        SWindBox casted_wind_box = (SWindBox)_box_check;
        // The vector is negated, so this checks whether the candidate root is above the wind box.
        // A wind box that is not lifting itself never takes a root above it.
        if (!casted_wind_box.LiftingMyself && Vector3.Dot(_vec_from_valid_to_check * -1, Vector3.up) >= 0.9f) {
            return false;
        }

        // While lifting, a sticky candidate is always accepted, while a candidate below the wind
        // box is refused.
        if (casted_wind_box.LiftingMyself) {
            //Si la caja del viento se está levantando dejará tenerla como root. a no ser que sea de arriba lo que se pegue
            //Puede estar sujetada
            if (_box_to_root is SStickyBox) {
                return true;
            }

            //de lo contrario regresara que la caja de tipo viento es actual root en caso de activarse hacia arriba o hacia abajo
            if (Vector3.Dot(_vec_from_valid_to_check * -1, Vector3.down) >= 0.9f) {
                return false;
            }
        }

        return true;
    }



    /// <summary>
    /// Función que comprueba si la caja en cuestión es suficiente como para ser
    /// "esclava" de ella. Ya sea porque otra caja esta encima de ella o por la posición fija de esta
    /// o por la participación con los vientos.
    /// </summary>
    public bool BoxIsFixed(SBaseBox _box_check_fixed) {
        #region BOX FIXED BECAUSE BOXES ARE AROUND
        //Aqui ponemos casos especiales
        if (_box_check_fixed is SStickyBox) {
            SStickyBox sticky_box_check = (SStickyBox)_box_check_fixed;
            if (sticky_box_check.IsStickedToWall) {
                return true;
            }
        }


        SBaseBox box_hit_below;
        if (_box_check_fixed.IsGrounded(out box_hit_below, false)) {
            if (box_hit_below != null) {
                // A box resting on the box being moved is not counted as fixed, because taking
                // that box away removes its support.
                if (box_hit_below != box_initial) {//si la caja por debajo es la root offset no podemos sacarlo de aqui puesto que se saca de contacto fisico todo lo de encima
                   //debido a la gravedad (se cae el punto de origen de la estructura y todo se cae con ese)
                    return true;//la caja tiene otra caja debajo fuera de si misma y nos ahorramos mas comprobaciones
                }
           
            } else {
                // Grounded with nothing hit counts as resting on the level floor.
                return true;//tiene el suelo de scenario debajo
            }
               
        }
        #endregion

        //si esta afectada por la cara de algun viento
        if (_box_check_fixed.WindAreaAffecting != null) {
            return true;//está en cara
        }
        #region WIND BOXES SPECIFICS
        else {
            //Aqui depende del tipo de caja que tengamos
            if (_box_check_fixed is SWindBox) {
                SWindBox wind_box_check_fixed = (SWindBox)_box_check_fixed;

                // An upside-down wind box is fixed while lifting itself, while fixed at the top or
                // while falling.
                if (wind_box_check_fixed.IsUpsideDown && wind_box_check_fixed.LiftingMyself) {//está de vuelta y elevándose(con cacerola por ejemplo) puede terminar encima y hay que tenerla de root
                    return true;
                }

                if (wind_box_check_fixed.IsUpsideDown && wind_box_check_fixed.AreaLogic.IsUpsideDownInFixedPosition()) {//esta de vuelta y fixed en posicion de arriba
                    return true;
                }

                if (wind_box_check_fixed.IsUpsideDown && wind_box_check_fixed.IsFalling()) {
                    return true;
                }
            }
        }
        #endregion

        if (_box_check_fixed.IsOnBridgeExtension()) {
            return true;//está siendo usado por un puente
        }

        return false;
    }
    #endregion

    #endregion







    /// <summary>
    /// Función que nos devolverá una lista de cajas que estén relativamente al rededor
    /// de la caja que le pasamos... Usaremos detección por proximidad y aplicaremos algún tipo de
    /// calculo de distancia con alguna de las funciones de vector3
    /// </summary>
    /// <returns>La lista con las cajas más cercanas.</returns>
    public List<SBaseBox> GetBoxesAround(SBaseBox _box_to_search_around) {
        // Searches a radius of 2 on one layer, then keeps only boxes whose centers are closer than
        // 1.1, so only face-adjacent boxes of unit size count.
        Collider[] list_all_coll = Physics.OverlapSphere(_box_to_search_around.Center, 2f, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects"));

        int list_all_cols_amount = list_all_coll.Length;

        List<SBaseBox> boxes_around = new List<SBaseBox>();

        for (int i = 0; i < list_all_cols_amount; i++) {

            //Check for components
            SBaseBox box_in_search = list_all_coll[i].GetComponentInChildren<SBaseBox>();
            //si tiene la caja
            if (box_in_search != null && box_in_search != _box_to_search_around) {
                #region BOX IN SEARCH FOUNDED
                //Distance between points

                float total_dist = Vector3.Distance(box_in_search.Center, _box_to_search_around.Center);

                if ( total_dist < 1.1f) {
                    boxes_around.Add(box_in_search);
                }

                #endregion
            }
        }

        return boxes_around;
    }

    /// <summary>
    /// Shared buffer reused by AddBoxesAroundToAffected, cleared at each call.
    /// </summary>
    List<SBaseBox> list_boxes_found = new List<SBaseBox>();

    void AddBoxesAroundToAffected(SBaseBox _box_from) {
        //incidencies added around box and not added to other list and then iterate like before
        list_boxes_found.Clear();
        list_boxes_found.AddRange(GetBoxesAround(_box_from));
        for (int i = 0; i < list_boxes_found.Count;i++) {
            if (!list_boxes_affected_by_taken.Contains(list_boxes_found[i])) {
                list_boxes_affected_by_taken.Add(list_boxes_found[i]);
            }
        }
    }

    /// <summary>
    /// Se corrige, una vez ya asignada la root, cuando alguna caja afectada nos ha dejado la root a null.
    /// puede ser el resultado de aplicar el sistema de arriba (se puede ver con las de vientos). entonces se comprueba que en la otra caja se mantenga la root
    /// y se asigna a la caja para que se mantengan los valores anteriores de la root de esta caja.
    /// </summary>
    void CheckIfBoxesRootAreNullAfterLogic() {
        // Only boxes with a non-null previous root are restored; both branches assign the same
        // previous root, including when it was the starting box.
        for (int i = 0; i < list_boxes_affected_by_taken.Count; i++) {
            if (list_boxes_affected_by_taken[i].RootedBox == null &&
                dic_previous_root_in_affected[list_boxes_affected_by_taken[i]] != null) {
                if (dic_previous_root_in_affected[list_boxes_affected_by_taken[i]] != box_initial) {
                    list_boxes_affected_by_taken[i].RootedBox = dic_previous_root_in_affected[list_boxes_affected_by_taken[i]];
                } else {
                    list_boxes_affected_by_taken[i].RootedBox = dic_previous_root_in_affected[list_boxes_affected_by_taken[i]];
                }
            }
        }
    }
}
