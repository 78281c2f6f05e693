/*
 * Serializable blocked flag that converts implicitly to bool; converting a null instance throws.
 */
using System;
using UnityEngine;


[Serializable]
public class SBlockedData
{
	public bool is_blocked;

	// To avoid members calls
	public static implicit operator bool( SBlockedData _data)
	{
		return _data.is_blocked;
	}
}
