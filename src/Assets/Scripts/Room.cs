using UnityEngine;

public class Room : MonoBehaviour {

	[SerializeField]
	private Color			m_selectedColor = Color.green;

	[SerializeField]
	private Color			m_failedColor = Color.red;

	[SerializeField]
	private float			m_failedTime = 0.5f;

	private float			m_failedTimeLeft;

	private Color			m_colorBeforeFail;

	private SpriteRenderer	m_spriteRenderer;

	// Use this for initialization
	void Start () {
		m_spriteRenderer = GetComponent<SpriteRenderer>();

		//Update only runs while a failed selection is shown
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {

		float deltaTime = Time.deltaTime;
		if(m_failedTimeLeft > deltaTime)
		{
			m_failedTimeLeft -= deltaTime;
		}
		else
		{
			//Back to the color before the failed selection
			m_spriteRenderer.color = m_colorBeforeFail;
			enabled = false;
		}
	}

	public void OnSelectionSuccess()
	{
		enabled = false;
		m_spriteRenderer.color = m_selectedColor;
	}

	public void OnSelectionFailed()
	{
		//Keep the color shown before the first failed selection
		if(!enabled)
		{
			m_colorBeforeFail = m_spriteRenderer.color;
		}

		m_spriteRenderer.color = m_failedColor;
		m_failedTimeLeft = m_failedTime;
		enabled = true;
	}
}
