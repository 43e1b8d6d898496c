/*
 * Moves an object along a list of transforms at constant speed and steers toward each one in turn.
 * It keeps the camera centred on the object and calls a callback once the last transform is
 * passed. StartMove turns Update on.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathFollower : MonoBehaviour {

	[SerializeField]
	private float m_moveSpeed;

	[SerializeField]
	private int m_currentPathIndex = -1;

	[SerializeField]
	private List<Transform> m_path;

	[SerializeField]
	private Vector2 m_moveDirection = Vector2.zero;

	[SerializeField]
	private float m_cameraSizeDuringSelection = 27.0f;

	public delegate void OnDestinationReached();
	private OnDestinationReached		m_onDestinationReached;

	private CameraManager m_cameraManager;

	// Use this for initialization
	void Start () {
		// Update stays off until StartMove supplies a path.
		EndMove();
	}
	
	public void StartMove(List<Transform> path, OnDestinationReached onDestinationReached, CameraManager cameraManger) {

		m_path = path;
		m_currentPathIndex = 0;
		// The direction is set once per target, and only x and y survive the conversion to
		// Vector2.
		m_moveDirection = path[0].position - gameObject.transform.position;

		m_moveDirection.Normalize();

		m_onDestinationReached = onDestinationReached;

		m_cameraManager = cameraManger;

		enabled = true;
	}

	void EndMove () {

		enabled = false;

	}

	// Update is called once per frame
	void Update () {

		//Move to position
		float deltaTime = Time.deltaTime;
		Vector3 deltaPosition = deltaTime * m_moveSpeed * m_moveDirection;

		Transform pathFollowerTransform = gameObject.transform;
		// Translate uses local space by default, so the direction is applied relative to the
		// object's own rotation.
		pathFollowerTransform.Translate(deltaPosition);

		if(m_cameraManager != null)
		{
			m_cameraManager.OnCameraTargetPosition(gameObject.transform.position, m_cameraSizeDuringSelection);
		}

		//Check destinaton reached
		Transform currentTarget = m_path[m_currentPathIndex];

		Vector2 toNext = currentTarget.position - pathFollowerTransform.position;
		// A target counts as reached once it lies at or behind the travel direction (the dot
		// product is not positive), so overshooting within one frame is tolerated.
		float dot = Vector2.Dot(m_moveDirection, toNext);

		//Handle switching target
		if(dot <= 0)
		{
			//check last location
			int lastIndex = m_path.Count - 1;
			if(m_currentPathIndex != lastIndex)
			{
				m_currentPathIndex++;
				Transform nextTarget = m_path[m_currentPathIndex];

				m_moveDirection = nextTarget.position - pathFollowerTransform.position;

				m_moveDirection.Normalize();
			}
			else
			{
				//Final destination reached
				if(m_onDestinationReached != null)
				{
					// The callback runs before EndMove disables this component.
					m_onDestinationReached.Invoke();
				}

				EndMove();
			}
		}
	}
}
