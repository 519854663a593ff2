using UnityEngine;
using Xunit;

public class MapCameraPanTests
{
	[Fact]
	public void DraggingATouchPansTheMapCameraWithinTheMapBounds()
	{
		EngineHost.Reset();
		Input.Reset();
		BoxCollider bounds = new GameObject("MapBounds").AddComponent<BoxCollider>();
		bounds.size = new Vector3(20, 40, 100);
		GameObject camera = new GameObject("MapCamera");
		camera.AddComponent<Camera>().orthographicSize = Screen.height / 200f;
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<DCMapCameraPan>().boundingBox = bounds;

		Input.SetTouch(0, new Vector2(500, 500), TouchPhase.Began);
		EngineHost.Frame();
		Input.SetTouch(0, new Vector2(400, 300), TouchPhase.Moved);
		EngineHost.Frame();
		Assert.Equal(new Vector3(1, 2, -10), camera.transform.position);

		Input.SetTouch(0, new Vector2(-5000, -5000), TouchPhase.Moved);
		EngineHost.Frame();
		Assert.Equal(new Vector3(10, 20, -10), camera.transform.position);

		Input.SetTouch(0, new Vector2(-5000, -5000), TouchPhase.Ended);
		EngineHost.Frame();
		Input.SetTouch(0, new Vector2(800, 800), TouchPhase.Began);
		EngineHost.Frame();
		Assert.Equal(new Vector3(10, 20, -10), camera.transform.position);
	}
}
