/*
 * Wraps the Animator on the same object for the AI. Parameter names are hashed once per instance,
 * and each setter writes one Animator parameter by hash. Finished callbacks are relayed to
 * UnityEvents that states subscribe to. Awake fetches the Animator, so the setters only work after
 * Awake has run, and Logic is filled in by SAIBaseLogic.Awake.
 */
using UnityEngine;
using UnityEngine.Events;

public class SAIBaseAnimManager : MonoBehaviour {

    Animator anim;

    /// <summary>
    /// Hashing at field initialisation means each setter skips the string lookup on every call.
    /// </summary>
    int speedHash = Animator.StringToHash("MovementSpeed");
    int idleHash = Animator.StringToHash("Idle");
    int fear_hash = Animator.StringToHash("Fear");
    int rest_hash = Animator.StringToHash("Rest");
    int pet_hash = Animator.StringToHash("Pet");
    int hungry_hash = Animator.StringToHash("Hungry");
    int idlevariationHash = Animator.StringToHash("IdleVariation");
    int eat_Hash = Animator.StringToHash("Eat");
    int sad_hash = Animator.StringToHash("Sad");
    int looking_hash = Animator.StringToHash("Looking");
    /// <summary>
    /// Not read or written by any of this class's methods.
    /// </summary>
    private float walk_animation_speed;
    public UnityEvent OnStartIdle;
    public UnityEvent OnFinishIdle;
    public UnityEvent OnFearFinished;
    public UnityEvent OnRestFinished;
    public Animator GetAnimator
    {
        get
        {
            return anim;
        }
    }

    public SAIBaseLogic Logic
    {
        get;
        set;
    }

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }
    void Start () {
	
	}
	
	void Update () {
	
	}
    /// <summary>
    /// Writes the MovementSpeed float, which the Animator can use to blend movement.
    /// </summary>
    public void SetSpeed(float _f)
    {
        anim.SetFloat(speedHash, _f);
    }
    /// <summary>
    /// The layer index and weight go straight to the Animator with no range check.
    /// </summary>
    public void SetAiLayerWeight(int _layer, float _weight)
    {
        anim.SetLayerWeight(_layer, _weight);
    }
    public void ChangeIdleAnim(bool _b)
    {
        anim.SetBool(idlevariationHash, _b);
    }
    public void IdleAnim(bool _b)
    {
        anim.SetBool(idleHash, _b);
    }
    public void EatAnim(bool _b)
    {
        anim.SetBool(eat_Hash, _b);
    }
    public void SetFearBool(bool _value)
    {
        anim.SetBool(fear_hash, _value);
       
    }
    public void SetPetBool(bool _value)
    {
        anim.SetBool(pet_hash, _value);

    }
    public void SetHungryBool(bool _value)
    {
        anim.SetBool(hungry_hash, _value);

    }
    public void SetSadBool(bool _value)
    {
        anim.SetBool(sad_hash, _value);
    }
    public void SetLookingBool(bool _value)
    {
        anim.SetBool(looking_hash,_value);
    }

    /// <summary>
    /// The null check covers an event field that was never assigned in the inspector.
    /// </summary>
    public void IdleFinished()
    {
        if(OnFinishIdle != null)
        {
            OnFinishIdle.Invoke();
        }
    }
  
    /// <summary>
    /// The fear flag is cleared before listeners run, so any handler already sees Fear as false.
    /// </summary>
    public void FearFinished()
    {
        SetFearBool(false);
        if (OnFearFinished != null)
        {
            OnFearFinished.Invoke();
        }
    }
    public void SetRestBool(bool _value)
    {
        anim.SetBool(rest_hash, _value);
    }
    /// <summary>
    /// SAiBasePostFlee subscribes to this event to leave its resting state.
    /// </summary>
    public void RestFinished()
    {
        if (OnRestFinished != null)
        {
            OnRestFinished.Invoke();
        }
    }

    public void IdleStarted()
    {
        
    }
}
