/*
 * Sets cursor visibility and confinement from InputManager's active type. It reapplies them when
 * CursorActive is set and on focus in mouse mode.
 */
using UnityEngine;

public class SCursorManager : MonoBehaviour
{
	bool cursor_active;

	public bool CursorActive {
		get {
			return cursor_active;
		}set {
			cursor_active = value;
			RefreshCursor ();
		}
	}

	void Awake ()
	{
		Singleton.Instance.CursorManager = this;
	}

	public void RefreshCursor ()
	{
		if (Singleton.Instance.InputManager.GetActualType () == InputManager.INPUT_TYPE.MOUSE) {
			Cursor.visible = cursor_active;
			Cursor.lockState = CursorLockMode.Confined;
		} else if (Singleton.Instance.GodModeManager != null) {
			if (!Singleton.Instance.GodModeManager.IsGodMode && !Singleton.Instance.UITwitterManager.isTwitterOpen) {
				Cursor.visible = false;
			} else {
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.Confined;
			}
		} else {
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.Confined;
		}
	}

	void OnApplicationFocus (bool _has_focus)
	{
		if (Singleton.Instance.InputManager.GetActualType () == InputManager.INPUT_TYPE.MOUSE) {
			RefreshCursor ();
		}
	}
}
