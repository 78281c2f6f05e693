/*
 * Creates one copy of the particles prefab under place_particles at its local origin. The copy is
 * shown only while the energy receiver found in the children has energy.
 */
using UnityEngine;

public class SEnergyParticles : MonoBehaviour
{
    [SerializeField]
    private GameObject particles;


    [SerializeField]
    private SEnergyReceiverComponent energy_component;

    [SerializeField]
    private Transform place_particles;

    private GameObject own_particles;


    void Start()
    {
        // The inspector value is always replaced by this lookup over the object and its children.
        energy_component = GetComponentInChildren<SEnergyReceiverComponent>();
        if (energy_component != null)
        {
            energy_component.OnEnergyReceivedEvent.AddListener(EnergyReceived);
            energy_component.OnEnergyLostEvent.AddListener(LoseEnergy);
        }
        else
        {
            Debug.LogError("Energy Component not added");
        }

        if (particles != null && place_particles != null)
        {
            own_particles = Instantiate(particles);
            own_particles.transform.SetParent(place_particles);
            own_particles.transform.localPosition = Vector3.zero;
            // Starts hidden; Start does not read HasEnergy, so the particles appear only after the
            // next energy-received event.
            own_particles.SetActive(false);
        }
    }


    void Update()
    {
    }

    public void EnergyReceived()
    {
        if (own_particles != null)
        {
            own_particles.SetActive(true);
        }
    }

    public void LoseEnergy()
    {
        if (own_particles != null)
        {
            own_particles.SetActive(false);
        }
    }


}
