using UnityEngine;

/// <summary>
/// Base class that defines a scriptable in our game.
/// The idea is that every scriptable we have extends this class,
/// so we can procedurally handle the loading of scriptables.
/// </summary>
[System.Serializable]
public class SBaseGameData : ScriptableObject {
		
}
