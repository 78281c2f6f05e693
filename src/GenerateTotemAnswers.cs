using UnityEngine;

public class GenerateTotemAnswers : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Asks for a new random set of answers once, when this component starts.
        Singleton.Instance.QAManager.GenerateRandomAnswers();
    }
}
