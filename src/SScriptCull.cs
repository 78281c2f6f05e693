/*
 * Wraps one Collider or Renderer together with a default enabled state, so culling code can toggle
 * it and later restore that default.
 */
using UnityEngine;

[System.Serializable]
public class SScriptCull {

	public enum TYPE_CULL
	{
		COLLIDER,
		RENDERER
	}

    private bool default_state;

    private Component script_monobehaviour;

    private string name_transform;

    private TYPE_CULL type_cull;

    public SScriptCull(Component _script, bool _default_state, TYPE_CULL _type_cull) {

        default_state = _default_state;

        script_monobehaviour = _script;

        if (script_monobehaviour != null) {
            // The name is cached now so the error below can still identify the object after the
            // component is gone.
            name_transform = script_monobehaviour.transform.name;
        }

        type_cull = _type_cull;
    }

    public bool DefaultState {
        get { return default_state; }
    }

    public void SetScriptEnabled(bool _value) {
        SetValue(_value);
    }

    public void SetScriptAsDefault() {
        SetValue(DefaultState);
    }

    void SetValue(bool _value) {
        // The field is typed as Component, so Unity's null comparison applies and a destroyed
        // component also takes the error branch. Components that are neither a Collider nor a
        // Renderer are left untouched.
        if (script_monobehaviour != null) {
            if (script_monobehaviour is Collider) {
                Collider col = (Collider)script_monobehaviour;
                col.enabled = _value;
            } else if (script_monobehaviour is Renderer) {
                Renderer render = (Renderer)script_monobehaviour;
                render.enabled = _value;
            }
        } else {
            Debug.LogError("Script monobehaviour is null + name " + name_transform+" type "+type_cull.ToString());
        }
    }
}
