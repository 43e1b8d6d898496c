using UnityEngine;

public class CameraManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Recentres the main camera in x and y, keeping its own depth, and sets the orthographic zoom.
	/// </summary>
	public void OnCameraTargetPosition(Vector3 position, float size)
	{
		if(Camera.main != null)
		{
			float zDist = Camera.main.transform.position.z;
			Camera.main.transform.position = new Vector3(position.x, position.y, zDist);

			Camera.main.orthographicSize = size;
		}
	}
}
