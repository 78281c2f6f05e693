/*
 * Empty serializable component that also runs in edit mode; it holds no state.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class GridIsland : MonoBehaviour {

    #region CONSTRUCTORES
    public GridIsland()
    {
    }
    #endregion 
}
