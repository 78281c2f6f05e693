using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A box that sticks to walls of the terrain layer or to neighbouring boxes, becoming kinematic
/// while stuck.
/// </summary>
public class SStickyBox : SBaseBox {

    #region VARS
    //General
    [SerializeField]
    MeshFilter mesh_cube_logic;

    // Boxes Managment:
    bool is_sticked = false;

    [SerializeField]
    bool start_stuck = false;

    List<SBaseBox> list_boxes_sticked_to_me = new List<SBaseBox>();

    //utils
    [SerializeField]
    float vel_check = 0.75f;
    
    bool is_sticked_to_wall = false;
    Vector3 vector_wall_to_box;
    
    #endregion

    #region GETTER SETTER

    public MeshFilter MeshCubeLogic {
        get { return mesh_cube_logic; }
    }

    public bool IsSticked {
        get { return is_sticked; }
        set { is_sticked = value; }
    }

    public bool IsStickedToWall {
        get { return is_sticked_to_wall; }
        set { is_sticked_to_wall = value; }
    }

    public List<SBaseBox> ListBoxesStickedToMe {
        get { return list_boxes_sticked_to_me; }
    }

    public override string SwitchBoxTypeSound { get { return "Sticky"; } }

    public override bool ValueGravityAtPushed {
        get { return false; }
    }
    #endregion




    #region IMPLEMENTED METHODS
    public override void Start() {
        
        base.Start();

        // Every sticky box re-checks its neighbours after any push handled by the pull manager.
        Singleton.Instance.PullManager.OnPush.AddListener(CheckForNearBoxesToStick);

        if (start_stuck) {
            CustomPlacement();
        }

    }

    public override void DoLogicAfterLoad()
    {
        // Boxes placed stuck at start skip the base load logic so it cannot reset that placement.
        if (!start_stuck)
            base.DoLogicAfterLoad();
		
    }

    public override void CheckIfBoxIsFloating() {
        //no miraremos si esta flotando si está pegado a la pared
        if (IsStickedToWall) {
            return;
        }

        // Stuck boxes with a root, or stuck to a wall, skip the floating check so they are not
        // made to fall.
        if (IsSticked && RootedBox != null) {
            //si está fixed tampoco nos interesa mirar.
            
            return;
        } else {
            base.CheckIfBoxIsFloating();
        }

    }
    #endregion

    #region LOGIC
    /// <summary>
    /// Función que miraremos si puede estar pegada a terreno o a una pared directamente.
    /// si lo está se quedará fijada y pasará a estar siendo kinematica.
    /// </summary>
    void DoLogicStickFromCustomPlacement() {
        //not apply when is on wind box
        if (actual_state == BOX_STATE.AFFECTED_BY_WIND) {
            return;
        }

        bool is_wall = false;
        if (LookForTerrainToStick(out is_wall)) {

            if (is_wall) {
                EnableKinematic();
                StickToWallTerrain();
                IsSticked = true;
                IsStickedToWall = true;
                ChangeStateBox(BOX_STATE.NORMAL);

                // A wall takes priority: the box does not also stick to neighbouring boxes.
                return;//NO hay siguiente acción de pegarse a una de su tipo salimos de la operación
            }
        } else {
            //No nos pegamos a ningun terreno || pared
            CheckForNearBoxesToStick();
        }

        // Gravity is restored only when nothing took hold of the box.
        if (!IsSticked) {
            MyRigidbody.useGravity = true;
        }
            
    }
    /// <summary>
    /// Éste método usará un sistema de rayos comprobador de normales...
    /// </summary>
    /// <returns>true si puede pegarse una pared</returns>
    bool LookForTerrainToStick(out bool _is_wall) {
        _is_wall = false;
        //--------------------------------------------------
        //Miraremos desde 6 puntos de la estructura
        List<Vector3> list_directions = new List<Vector3>();
        list_directions.Add(transform.up);
        list_directions.Add(transform.up * -1);
        list_directions.Add(transform.right);
        list_directions.Add(transform.right * -1);
        list_directions.Add(transform.forward);
        list_directions.Add(transform.forward * -1);
        

        ray_casting.origin = Center;

        for (int i = 0; i < list_directions.Count;i++ ) {
            ray_casting.direction = list_directions[i];

            // Hits count within 0.75 of the center; a normal with an upward dot below 0.2 counts
            // as wall, not floor or slope.
            if (Physics.Raycast(ray_casting, out wd, 1,1<<LayerMask.NameToLayer("IslandTerrain")) && wd.distance < 0.75f) {
                float dot_prod = Vector3.Dot(wd.normal, Vector3.up);
                if (dot_prod < 0.2f) {
                    _is_wall = true;
                    return true;
                }
            }
        }
        
        return false;
    }

    void StickToWallTerrain() {
        Mesh my_mesh = mesh_cube_logic.GetComponent<MeshFilter>().sharedMesh;
        //tomar el vertice mas cercano y comprobar su distancia con el vector normal cambiado a world space.
        float min_dist = 5000;
        // Casts along every vertex normal up to 2 units and keeps the nearest wall normal found.
        for (int i = 0; i < my_mesh.vertexCount; i++) {
            Debug.DrawRay(mesh_cube_logic.transform.TransformPoint(my_mesh.vertices[i]), my_mesh.normals[i], Color.red, 3);

            ray_casting.origin = mesh_cube_logic.transform.TransformPoint(my_mesh.vertices[i]);
            ray_casting.direction = mesh_cube_logic.transform.TransformDirection(my_mesh.normals[i]);
            Debug.DrawRay(ray_casting.origin, ray_casting.direction * 2, Color.white, 2);
            if (Physics.Raycast(ray_casting, out wd, 2, 1 << LayerMask.NameToLayer("IslandTerrain"))) {
                float dot_prod = Vector3.Dot(wd.normal, Vector3.up);
                if (wd.distance < min_dist && dot_prod < 0.2f) {
                    vector_wall_to_box = wd.normal;//normal is in world space
                    min_dist = wd.distance;
                }
            }
        }
        
        Debug.DrawRay(transform.position, vector_wall_to_box * 10, Color.green, 20);
        //now check axis to put vector_wall_box into its position
        float global_angle_dist = 5000;
        List<Vector3> all_axis_normal = new List<Vector3>();
        all_axis_normal.Add(Vector3.up);
        all_axis_normal.Add(Vector3.down);
        all_axis_normal.Add(Vector3.left);
        all_axis_normal.Add(Vector3.right);
        all_axis_normal.Add(Vector3.forward);
        all_axis_normal.Add(Vector3.back);
        for (int i = 0; i < all_axis_normal.Count; i++) {
            Vector3 local_axis_normal = transform.TransformDirection(all_axis_normal[i]);
            if (Mathf.Abs(Vector3.Dot(Vector3.up, local_axis_normal)) < 0.2f) {
                float angle_diff = Vector3.Angle(local_axis_normal, vector_wall_to_box);
                if (angle_diff < global_angle_dist) {
                    global_angle_dist = angle_diff;
                }
            }
        }

        // Turns the box to align with the nearest wall normal; the angle search above does not
        // feed this rotation.
        my_rigidbody.MoveRotation(TGScriptUtils.GetAlignedRotationWithVector(my_rigidbody.rotation, vector_wall_to_box, false));

    }

    /// <summary>
    /// Función en la que si hay cajas debajo de esta y se pueden pegar
    /// las mostramos teniendo en cuenta el tipo de cada caja
    /// </summary>
    public void CheckForNearBoxesToStick() {
        //habra que comprobar si la caja está flotando 
        SBaseBox root_box = RecursiveRoot(this, 0);
        // A root box inside a wind area and still moving is floating, so sticking is skipped.
        if (root_box.WindAreaAffecting != null && !root_box.MyRigidbody.IsSleeping()) {
            //si esta no sleep y en teoria hay elevacion no le atañe el buscar pegarse arriba o abajo
            //esta flotando por un viento
            //por tanto no hay que hacer nada especifico (estamos en el estado affected by wind)
            return;
        }

        //en primer lugar desenganchamos todas las cajas que estuviesen al rededor de la caja
        UnStickToBoxes();
        StickBoxesAroundToThis(Singleton.Instance.StickyBoxManager.GetBoxesAround(this));
    }

    public void UnStickToBoxes() {
        UnStickBoxesAroundToThis(Singleton.Instance.StickyBoxManager.GetBoxesAround(this));
        IsSticked = false;
        list_boxes_sticked_to_me.Clear();
    }

    /// <summary>
    /// Linea custom de la clase para tenerla en cuenta en el caso específico del viento.
    /// </summary>
    public override void AffectedByWind(SAreaForce _areaforce, bool _set_at_max_height = false) {
        base.AffectedByWind(_areaforce);
        // The wind box and this box drop their mutual sticky link once wind takes over.
        _areaforce.WindBox.RemoveStickyBoxToBeSticked(this);
        list_boxes_sticked_to_me.Remove(_areaforce.WindBox);
    }

    /// <summary>
    /// Función para que todas las cajas pegadas a esta
    /// (newton)
    /// </summary>
    void StickBoxesAroundToThis(List<SBaseBox> _list_boxes_around) {
        for (int i = 0; i < _list_boxes_around.Count; i++) {
            CheckBoxToStick(_list_boxes_around[i]);//Cada caja mirara si puede pegarse a esta.
        }
    }

    /// <summary>
    /// Función que mira con esta caja si puede pegarse y hace las llamadas necesarias
    /// para asignar los valores a las 2 cajas.
    /// </summary>
    /// <param name="_box_to_check">Caja con la que se mira a pegar.</param>
    public void CheckBoxToStick(SBaseBox _box_to_check) {
        //die_box_to_check_local_to_this:Cartesianas
        var die_box_to_check_local_to_this = _box_to_check.Center - Center;

        //die_box_to_check_local_to_this en base a los ejes locales de esta caja:Cartesianas en base a this como origen
        Vector3 local_box_to_check_to_this_direction = TGScriptUtils.GetClosestTransformVector(transform, die_box_to_check_local_to_this); ;

        // The link is two-sided: the other box records this one and this one lists it.
        _box_to_check.AddStickyBoxToBeSticked(this);//esta caja se quedará pegada a esta
        AddBoxStickedToMe(_box_to_check);

        //Give rotation to _box_to_check
        Vector3 local_forward = TGScriptUtils.GetClosestTransformVector(transform, Vector3.forward);
        Vector3 local_up = TGScriptUtils.GetClosestTransformVector(transform, Vector3.up);
        Quaternion rotation = TGScriptUtils.GetAlignedRotationWithVector(_box_to_check.transform.rotation, local_forward, local_up, false);

        //no es un metodo sencillo calcular la posición que tendria que ir la caja en base a sus dimensiones y a las de esta.
        _box_to_check.SetBoxAsSticked(Center + local_box_to_check_to_this_direction,rotation);//en base a su direccion y posición de Puerta.
    }

    private void AddBoxStickedToMe(SBaseBox _box) {
        if (!list_boxes_sticked_to_me.Contains(_box)) {
            list_boxes_sticked_to_me.Add(_box);
        }
    }

    void StickToNearBox(List<SBaseBox> _list_boxes_around) {
        SBaseBox closest_box = null;
        float close_dist = 5000;
        // An empty list returns early, so closest_box is never null below.
        if (_list_boxes_around.Count == 0) {
            return;//nada que pegar
        }

        float cur_dist_search;
        for (int i = 0; i < _list_boxes_around.Count; i++) {

            cur_dist_search = Vector3.Distance(Center, _list_boxes_around[i].Center);

            
            // On equal distances the later box wins.
            if (cur_dist_search <= close_dist) {
                close_dist = cur_dist_search;
                closest_box = _list_boxes_around[i];
            }
        }

        closest_box.AddStickyBoxToBeSticked(this);//esta caja se quedará pegada a this
        AddBoxStickedToMe(closest_box);

        IsSticked = true;

        //El conseguir la posicion del punto exacto donde pegaria la segunda se sigue manteniendo igual ya que dependeria de las dimensiones de la segunda caja no de la nuestra
        Vector3 vector_from_closer_to_this = Center - closest_box.Center;//en world space
        
        //convert to local
        vector_from_closer_to_this = TGScriptUtils.GetClosestTransformVector(closest_box.transform, vector_from_closer_to_this);

        //----------------
        //----Rotation----
        //----------------
        Vector3 local_forward = TGScriptUtils.GetClosestTransformVector(closest_box.transform, Vector3.forward);
        Vector3 local_up = TGScriptUtils.GetClosestTransformVector(closest_box.transform, Vector3.up);
        Quaternion rotation = TGScriptUtils.GetAlignedRotationWithVector(transform.rotation, local_forward, local_up,false);

        transform.rotation = rotation;

        //----------------
        //---Position-----
        //----------------

        //base point is same as closer box
        //movement point on local space of this transform:
        transform.position = closest_box.Center+vector_from_closer_to_this;

        //aply offset with own local y up
        transform.position -= 0.5f * transform.up;//half size offset along the local up axis

        EnableKinematic();
    }

    void UnStickBoxesAroundToThis(List<SBaseBox> _list_boxes_around) {

        //iterar todas my_physical_box dentro de un recinto de esta caja (Gestionar desatrelar caja)
        for (int i = 0; i < _list_boxes_around.Count; i++) {

            if (_list_boxes_around[i].IsStickedToBox) {
                _list_boxes_around[i].RemoveStickyBoxToBeSticked(this);//esta caja deja de estar pegada a this
            }
        }
    }
    
    public override void FixedUpdate() {
        // Wall-stuck boxes skip the base physics update entirely.
        if (!IsStickedToWall)
            base.FixedUpdate();
    }
    #endregion

    #region OVERRIDE METHODS
    public override void DoSomethingOnRest() {
        base.DoSomethingOnRest();
        CheckForNearBoxesToStick();
    }

    public override void DoSomethingWhenReachedTopOfWindBox(bool _special_upsidedown_reach_top=false ) {
        //set root of all boxes
        Singleton.Instance.StickyBoxManager.SetRootInStructure(this,false);

        
        if (OnBoxReachEndWindBox != null) {
            OnBoxReachEndWindBox.Invoke();
        }
        //then reiterate all boxes to stick again
        CheckForNearBoxesToStick();
    }

    public override void CustomPlacement(bool _from_pull_manager = false) {

        // Sticking runs before base placement.
        DoLogicStickFromCustomPlacement();//No pegamos si no alo tenemos que hacer :D
        base.CustomPlacement(_from_pull_manager);
        
    }

    public override void PullObject() {
        // Links and wall state are cleared before the box is pulled, so it no longer counts as
        // fixed.
        UnStickToBoxes();
        IsStickedToWall = false;
        base.PullObject();
    }



    public override void OnCarriablePostEquip() {
        UnStickToBoxes();
        IsStickedToWall = false;
    }

    public override void OnCarriablePreEquip() {

        base.OnCarriablePreEquip();
    }

    #region CARRIABLE SECTION


    public void BoxStickedIsTaken(SBaseBox _box) {
        //remove to this stickybox list
        if (list_boxes_sticked_to_me.Contains(_box)) {
            list_boxes_sticked_to_me.Remove(_box);
        } else {
            //no deverian llegar aqui ya que se iterara por los boxes stickies
        }
    }
    #endregion


    #region WIND BOX SECTION
    public override void ReleaseFromWind()
    {
        base.ReleaseFromWind();
    }
    #endregion

    public override void LoadElement()
    {
        base.LoadElement();
    }

    public override void PlaceAsLoaded(bool _called_from_base = true)
    {
		//no llamamos a place asloaded base debido a que esta caja no es tratada como tal y
		//podria interferir en cuestiones de root comofixed etc
		if(!_called_from_base)
			base.PlaceAsLoaded(true);
    }

    public override void CustomLogicAfterLoadAndBoxPlaced()
    {
        base.CustomLogicAfterLoadAndBoxPlaced();
    }


    #endregion
}
