/*
 * Save record for a generic object: its transform plus completed, blocked and interactable flags,
 * each created non-null.
 */
using System;
using UnityEngine;

[Serializable]
public class SBasicObjectData : SBaseSaveData
{
	public STransformData transform_data = new STransformData();
	public SCompletedData is_completed_data = new SCompletedData();
	public SBlockedData is_blocked_data = new SBlockedData();
	public SCanInteractData can_interact_data = new SCanInteractData();
}
