using UnityEngine.Events;

/// <summary>
/// A puzzle mechanism driven by a launcher: energy switches it on and off, interaction runs its
/// behaviour, and the four events report each step.
/// </summary>
public interface IPuzzleMechanic
{
    float HorizontalInput { get; set; }

    float VerticalInput { get; set; }

    UnityEvent OnEnergyReceiveEvent { get; }

    UnityEvent OnEnergyLostEvent { get; }

    UnityEvent OnDoPuzzleBehaviourEvent { get; }

    UnityEvent OnFinishedBehaviourEvent { get; }

    void DoPuzzleBehaviour();

    void ExitPuzzleMechanic();

    void OnEnergyReceived();

    void OnEnergyLost();

    void OnFinishedBehaviour();
}
