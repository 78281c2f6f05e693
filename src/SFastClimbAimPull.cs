using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Moves the character straight from its current position to the detector's FinalAnimPos2 over a
/// speed-dependent time, with colliders and gravity off, and raises OnFastClimbEnded when it
/// arrives.
/// </summary>
public class SFastClimbAimPull : MonoBehaviour {

	IEnumerator actual_fastclimb_coroutine;

	public UnityEvent OnFastClimbEnded = new UnityEvent();

	public void DoFastClimb() {
		
		Singleton.Instance.CharacterManager.SetCharacterColliders(false);
		Singleton.Instance.CharacterController.UseGravity(false);

		// A second call while a climb runs still turns colliders and gravity off but starts no new
		// coroutine; the field is cleared only when the climb finishes.
		if(actual_fastclimb_coroutine == null) {
			actual_fastclimb_coroutine = CharacterUp(CalculateClimbTime());
			StartCoroutine(actual_fastclimb_coroutine);
		}

	}

	private float CalculateClimbTime() {

		float min_speed = 0.2f;
		float max_speed = 6;
		float min_time = 0.45f;
		float max_time = 0.2f;

		float actual_forward_mag = Singleton.Instance.CameraController.GetCameraRelativeDirection(Singleton.Instance.CharacterManager).magnitude;
		float actual_speed = actual_forward_mag * Singleton.Instance.CharacterController.Speed;

		// El resultado de la aplicación de la fórmula es el contrario al deseado.
		// Para corregir esto y el problema de las funciones matemáticas, basta con intercambiar
		// min_speed, por min_time en los parámetros de entrada. Y en el caso de min/max_time,
		// simplemente son así para que el efecto sea el deseado.
		
		float res = 0;
		// Faster input gives a shorter climb: 0.2 speed maps to 0.45 s and 6 speed to 0.2 s, so
		// 3.1 speed gives about 0.325 s.
		res = TGScriptUtils.LinearFormula(new Vector2(min_speed, min_time), new Vector2(max_speed, max_time), actual_speed);

		return res;
	}

	private IEnumerator CharacterUp(float _up_time) {
		float current_time = 0f;
		Vector3 start_pos = Singleton.Instance.CharacterController.transform.position;
		Vector3 final_pos = Singleton.Instance.CharacterController.LevelDetector.FinalAnimPos2;
		Debug.Log("Regadera");

		while(true) {

			current_time += Time.deltaTime;
			// perc can pass 1 on the last frame; Vector3.Lerp clamps it, so the final frame lands
			// exactly on final_pos.
			float perc = current_time / _up_time;
			
			Singleton.Instance.CharacterController.SetPosition(Vector3.Lerp(start_pos, final_pos, perc));

			if(current_time >= _up_time) {
				if(OnFastClimbEnded != null) {
					OnFastClimbEnded.Invoke();
				}

				// Colliders and gravity come back only after listeners have run, so handlers see
				// the character still without collision.
				Singleton.Instance.CharacterManager.SetCharacterColliders(true);
				Singleton.Instance.CharacterController.UseGravity(true);

				actual_fastclimb_coroutine = null;

				break;
			}	
			yield return null;
		}

		
	}
}
