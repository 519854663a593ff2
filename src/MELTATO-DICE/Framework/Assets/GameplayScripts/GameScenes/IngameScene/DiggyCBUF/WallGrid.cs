using System.Collections.Generic;

/// <summary>
/// The walls between the tiles of a board: for each tile, the sides that have a wall and the wall objects on them.
/// A wall on one side of a tile is also on the facing side of its neighbour.
/// </summary>
public class WallGrid<T>
{
	private WallData<T>[,] walls = new WallData<T>[0, 0];

	public int Width { get; private set; }
	public int Height { get; private set; }

	public void Create(int width, int height)
	{
		Width = width;
		Height = height;
		walls = new WallData<T>[width, height];

		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				walls[x, y] = new WallData<T>();
			}
		}
	}

	public void AddWall(int x, int y, Wall.Dir dir, T wallObject)
	{
		SetWall(x, y, dir, wallObject);

		Wall.Dir oppositeWall;
		int oppositeX, oppositeY;
		Wall.GetOppositeWall(dir, x, y, out oppositeWall, out oppositeX, out oppositeY);
		SetWall(oppositeX, oppositeY, oppositeWall, wallObject);
	}

	public bool HasWall(int x, int y, Wall.Dir dir)
	{
		return x >= 0 && x < Width && y >= 0 && y < Height && (walls[x, y].Walls & dir) != 0;
	}

	// Every wall object once, for despawning; the grid is left without walls.
	public IEnumerable<T> AllWallObjectsForDelete()
	{
		List<T> wallObjects = new List<T>();
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;

		foreach (WallData<T> data in walls)
		{
			for (int i = 0; i < data.UserData.Length; i++)
			{
				T wallObject = data.UserData[i];
				if (comparer.Equals(wallObject, default(T)))
					continue;

				if (!wallObjects.Exists(w => comparer.Equals(w, wallObject)))
					wallObjects.Add(wallObject);

				data.UserData[i] = default(T);
			}
			data.Walls = Wall.Dir.None;
		}

		return wallObjects;
	}

	private void SetWall(int x, int y, Wall.Dir dir, T wallObject)
	{
		if (x < 0 || x >= Width || y < 0 || y >= Height)
			return;

		walls[x, y].Walls |= dir;
		walls[x, y].SetUserData(dir, wallObject);
	}
}
