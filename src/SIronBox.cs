/*
 * Magnetic box variant that cannot stick to walls and initializes its magnetic cube with the flag
 * set to true.
 */
using UnityEngine;

public class SIronBox : SMagneticBox, SIMagnetAffected
{

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    public override bool CanStickToWalls
    {
        get
        {
            return false;
        }
   
    }
   

    public override void InitializeMagneticCube()
    {
        magnetic_cube.Initialize(this, true);
    }
}
