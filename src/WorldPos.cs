/*
 * An integer x, y, z grid position. Equals is true only for another WorldPos whose three
 * coordinates all match, and false for null or any other type.
 */
using UnityEngine;

[System.Serializable]
public struct WorldPos {
	public  int x;
	public  int y;
	public  int z;

	public WorldPos(int x, int y, int z){
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public override bool Equals(object obj){
		if(!(obj is WorldPos))
			return false;

		WorldPos o = (WorldPos)obj;

		if(o.x != x || o.y != y || o.z != z)
			return false;

		return true;
	}
}
