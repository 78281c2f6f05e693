/*
 * Base for option groups; its hooks do nothing, so subclasses supply all behaviour.
 */
using UnityEngine;

[System.Serializable]
public class SBaseOptions
{
	public SBaseOptions()
	{
		
	}
	public virtual void SetGameAsOption()
	{
	}
	public virtual void SetAsDefault()
	{
	}
	public virtual void SetAsDefault(SBaseOptions _options)
	{
	}
}
