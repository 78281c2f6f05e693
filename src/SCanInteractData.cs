/*
 * Serializable interact flag, true by default, usable directly as a bool through its implicit
 * conversion.
 */
using System;
using UnityEngine;

[Serializable]
public class SCanInteractData
{
	public bool can_interact = true;

	// To avoid members calls
	public static implicit operator bool(SCanInteractData _data)
	{
		return _data.can_interact;
	}
}
