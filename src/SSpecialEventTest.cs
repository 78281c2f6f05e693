/*
 * MonoBehaviour whose Start and Update hooks hold no code.
 */
using UnityEngine;

public class SSpecialEventTest : MonoBehaviour {

    #region Variables
    #endregion
    #region UnityMethods
    void Start () {
	    
	}
	
	void Update ()
    {
	    
	}
    #endregion
    #region LogicMethods
    #endregion
}
