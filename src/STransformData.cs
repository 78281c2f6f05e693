/*
 * Serializable snapshot of a Transform: SetAsTransform captures it and SetObjectAsData writes it
 * back. Restoring applies world position, world rotation and local scale. The local position and
 * the initial pose are stored but not applied here.
 */
using System;
using UnityEngine;


[Serializable]
public class STransformData
{
	public SoloVector3 pos_element = new SoloVector3();
	public SoloVector3 local_pos_element = new SoloVector3();
	public SQuaternion quaternion_element = new SQuaternion();
	public SoloVector3 scale_element = new SoloVector3();

	// When use pool adaptation this usefull
	public SoloVector3 initial_local_pos_element = new SoloVector3();
	/// <summary>
	/// The initial pose is filled only by SetInitialLocalTransform.
	/// </summary>
	public SQuaternion initial_rot_element = new SQuaternion();

	public void SetAsTransform( Transform _trans )
	{
		pos_element.Vector = _trans.position;
		local_pos_element.Vector = _trans.localPosition;
		quaternion_element.Quaternion = _trans.rotation;
		scale_element.Vector = _trans.localScale;
	}

	public void SetObjectAsData( Transform _trans )
	{
		_trans.position = pos_element;
		_trans.rotation = quaternion_element;
		_trans.localScale = scale_element;
	}

	public void SetInitialLocalTransform(Vector3 _v, Quaternion _rot)
	{
		initial_local_pos_element.Vector = _v;
		initial_rot_element.Quaternion = _rot;
	}
}
