/*
 * Pairs a wall-flag set with one value per single side, stored at slots chosen by Wall.DirToIndex.
 */
using UnityEngine;

public class WallData<T> {
	public Wall.Dir Walls;
	public T[] UserData = new T[4];

	public void SetUserData(Wall.Dir wall, T userData) {
		UserData[Wall.DirToIndex(wall)] = userData;
	}
}
