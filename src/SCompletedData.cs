/*
 * Serializable completion flag, false by default, usable directly in bool tests through its
 * implicit conversion.
 */
using System;
using UnityEngine;

[Serializable]                 
public class SCompletedData
{
	public bool is_completed;
	
	// To avoid members calls
	public static implicit operator bool( SCompletedData _data)
	{
		return _data.is_completed;
	}
}
