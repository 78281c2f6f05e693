/*
 * Looks up particle components by ParticleName in an inspector list and plays or stops the first
 * match; unknown names are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class SObjectParticleGroup  : MonoBehaviour 
{
    [SerializeField] List<SObjectParticleSingle> particle_list = new List<SObjectParticleSingle>();

	public SObjectParticleSingle GetParticle(string _n)
	{
		// Linear scan: with duplicate names the earlier entry wins, and null means no entry
		// matched.
		for(int i = 0; i < particle_list.Count; i++)
		{
			if(particle_list[i].ParticleName == _n)
			{
				return particle_list[i];
			}
		}
		return null;
	}

	public void GetParticleAndPlay(string _n, bool _stop_automatically = true)
	{
		SObjectParticleSingle obj = GetParticle(_n);
		if(obj != null)
		{
			obj.PlayParticle(_stop_automatically);
		}
	}

	public void GetParticleAndStop(string _n)
	{
		SObjectParticleSingle obj = GetParticle(_n);
		if(obj != null)
		{
			obj.StopParticle();
		}
	}
}
