/*
 * Drives the backpack visuals: its particle system, the emissive intensity of its material, and a
 * star-trail sequence that starts at the backpack. Start finds the pieces by tag under the main
 * character and under this object, and loads the delays from an SBackpackEffectsData asset in
 * Resources, so the public methods rely on Start having run. DoBackpackAnimTrail chains three
 * timed stages through coroutines. SwitchEffectsBackpack keeps a single emission coroutine in
 * rutine_effects.
 */
using UnityEngine;
using System.Collections;

public class SBackpackEffects : MonoBehaviour {

	private GameObject backpack_go;

	public GameObject BackpackGO { get {return backpack_go;}}

	private Material mat_backpack;

	private ParticleSystem particles_backpack = null;

	private float time_effect = 2f;

	private IEnumerator rutine_effects = null;

	private Animator animator_trail; 

	private ParticleSystem trail_particles = null; 

	private ParticleSystem trail_explosion_particles = null; 

	private ParticleSystem backpack_effect_pre_trail = null;

	private SBackpackEffectsData backpack_data = null;

	void Awake(){
		Singleton.Instance.BackpackEffects = this;
	}

	// Use this for initialization
	void Start () {
		backpack_data = Resources.Load<SBackpackEffectsData>("BackpackEffects/BackpackEffectsData");

		backpack_go = TGScriptUtils.GetFirstTransformInChildsByTag(Singleton.Instance.CharacterController.transform, "Backpack").gameObject;
		animator_trail = GetComponentInChildren<Animator>(true); 
		trail_particles = TGScriptUtils.GetFirstTransformInChildsByTag(this.transform, "TrailBackpack").GetComponent<ParticleSystem>();
		trail_explosion_particles = TGScriptUtils.GetFirstTransformInChildsByTag(this.transform, "TrailBackpackExplosion").GetComponent<ParticleSystem>();
		backpack_effect_pre_trail = TGScriptUtils.GetFirstTransformInChildsByTag(backpack_go.transform, "BackpackEffectPreTrail").GetComponent<ParticleSystem>(); 

		// Reading Renderer.material gives this renderer its own material instance, so emission
		// changes affect only this backpack.
		mat_backpack = backpack_go.GetComponent<Renderer>().material;
		particles_backpack = backpack_go.GetComponentInChildren<ParticleSystem>();
		particles_backpack.Stop();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void DoBackpackAnimTrail(){
		this.transform.position = backpack_go.transform.position;
		// Faces world forward with world right as the up axis, whatever way the character is
		// facing.
		this.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.right); 
		DoBackpackEffectPreTrail();
	}

	private void DoTrailAnim(){
		animator_trail.gameObject.SetActive(true);
		animator_trail.Play("star_trail_anim", 0, 0f);
		trail_particles.Play();
		StartCoroutine(WaitToDoExplosion());
	}

	private void DoBackpackEffectPreTrail(){
		backpack_effect_pre_trail.Play();
		StartCoroutine(WaitBackpackEffectPreTrail());
	}

	private IEnumerator WaitBackpackEffectPreTrail(){
		// With the data defaults the trail starts 2.5 s after the call, and the explosion 3.85 s
		// after that, 6.35 s in total.
		yield return new WaitForSeconds(backpack_data.time_backpack_pre_trail);
		DoTrailAnim();
	}

	private IEnumerator WaitToDoExplosion(){
		yield return new WaitForSeconds(backpack_data.time_trail_particle_go_up);
		trail_explosion_particles.gameObject.SetActive(true);
		trail_explosion_particles.Play();
		yield return new WaitForSeconds(backpack_data.time_explosion);
	}

	public void SwitchEffectsBackpackPingPong (float _time_ping_pong){
		time_effect = _time_ping_pong;
		SwitchEffectsBackpack(true,true);
	}
	
	public void SwitchEffectsBackpack(bool _value, bool _ping_pong = false){
		if (_value) {
			particles_backpack.Play();
		} else {
			particles_backpack.Stop();
		}

		// A new call stops the previous emission coroutine, including an endless ping-pong.
		if(rutine_effects != null) 
			StopCoroutine(rutine_effects); 
		
		// Turning off always fades out once, even when ping-pong was requested.
		if (!_ping_pong || !_value) {
			rutine_effects = RutineSetEffects (_value);
		} else {
			rutine_effects = RutineSetEffectsPingPong (_value);
		}
		
		StartCoroutine(rutine_effects); 
	}

	IEnumerator RutineSetEffects(bool _value){
		float actual_time = 0f;
		float init_value = 0f;
		float target_value = 1f;
		if (!_value) {
			init_value = 1f;
			target_value = 0f;		
		}
		// Lerp clamps its parameter, so the last frame lands exactly on the target. The fade takes
		// about one second, whatever time_effect is.
		do{
			actual_time += Time.deltaTime;
			mat_backpack.SetFloat("_EmissiveIntensity",Mathf.Lerp(init_value,target_value,actual_time));
			yield return null;
		}while(actual_time < 1);
	}

    IEnumerator RutineSetEffectsPingPong(bool _value)
    {
        float actual_time = 0f;
        // With time_effect 2, PingPong rises from 0 to 1 in 2 s and falls back in another 2 s.
        // This repeats until the next SwitchEffectsBackpack call.
        float add = 1 / time_effect;
        while (true)
        {
            actual_time += Time.deltaTime * add;
            mat_backpack.SetFloat("_EmissiveIntensity", Mathf.PingPong(actual_time, 1));
            yield return null;
        }
    }
}
