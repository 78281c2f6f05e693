/*
 * Fog image effect that takes its material from Resources at Start and stays disabled until
 * SetActivate(true); the inherited 0.1 s start delay still applies.
 */
using UnityEngine;

public class SCustomFog : SCameraBaseImageEffect
{
    bool is_active;
    

    public override void Start()
    {
		Material[] mat = Resources.LoadAll<Material> ("FogMaterial");
		if (mat.Length > 0)
			material_shader = mat [0];
		if (!is_active)
            this.enabled = false;
        base.Start();
    }

    public void SetActivate (bool _value)
    {
        is_active = _value;
        this.enabled = _value;
    }
       
}
