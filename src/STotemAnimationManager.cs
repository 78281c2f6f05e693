/*
 * Drives a totem's rotator mechanism: sets mechanism_out on the Animator and, when raising it,
 * starts the rudder sound and plays the child smoke particle 0.7 s later; StopRudderLoop fades
 * that sound out over 500 ms.
 */
using UnityEngine;

public class STotemAnimationManager : MonoBehaviour
{
	private Animator my_anim;
	private SObjectParticleSingle smoke_particles;

	void Start()
	{
		my_anim = GetComponent<Animator>();

		SObjectParticleSingle[] particles = transform.GetComponentsInChildren<SObjectParticleSingle>(true);
		for (int i = 0; i < particles.Length; ++i)
		{
			// If several children are named rudder_smoke, the last one found is used; with none,
			// the smoke is skipped.
			if (particles[i].ParticleName == "rudder_smoke")
			{
				smoke_particles = particles[i];
			}
		}
	}

	private void PlaySmokeParticles()
	{
		if (smoke_particles != null)
		{
			smoke_particles.PlayParticle();
		}
	}

	public void SetTotemRotatorMechanismBool(bool _b)
	{
		my_anim.SetBool("mechanism_out", _b);

		if (_b)
		{
			AkSoundEngine.PostEvent("ETotemRudder", gameObject);
			Invoke("PlaySmokeParticles", 0.7f);
		}
	}

	public void StopRudderLoop()
	{
		AkSoundEngine.ExecuteActionOnEvent("ETotemRudder", AkActionOnEventType.AkActionOnEventType_Stop, gameObject, 500, AkCurveInterpolation.AkCurveInterpolation_Exp3);
	}
}
