/*
 * Once the islands manager reports an island, enables gravity and hides any TestCamera-tagged
 * object. It then activates the parent, zeroes velocity and drops the player 20 units above a
 * valid main-island tile.
 */
using UnityEngine;

public class SpawnPlayer : MonoBehaviour {

	public SpawnPlayer () {
	
	}

	public void SpawnPlayerIslands()
	{				
		if(Singleton.Instance.IslandsManager.IslandCreated())
		{ 
			GetComponent<Rigidbody>().useGravity = true;

			var cameratest1 = GameObject.FindGameObjectWithTag("TestCamera");
			if(cameratest1 != null)
				cameratest1.SetActive(false);

			transform.parent.gameObject.SetActive(true);
			GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);

			Vector3 pos = Singleton.Instance.IslandsManager.GetMainIsland().GetValidTilePosition();
			pos.y += 20;

			this.transform.position = pos;	
		}
	}
}
