/*
 * Drag-driven horizontal slider: the thumb follows the pointer's world x, clamped to [-2, 2], and
 * a linked transform moves with it.
 */
using UnityEngine;

public class MxSldier : MonoBehaviour
{
	public Transform thumb;
	public Transform linked;
	float m_thumbPosX = 0.0f;

	Vector3 m_mousePos;
	Vector3 m_thumbPos;
	Vector3 m_linkedPos;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetThumbPosition(float p_pos)
	{
		m_thumbPosX = p_pos;
		if (m_thumbPosX > 2.0f) {
			m_thumbPosX = 2.0f;
		}
		if (m_thumbPosX < -2.0f) {
			m_thumbPosX = -2.0f;
		}

		m_thumbPos = thumb.transform.position;
		m_thumbPos.x = m_thumbPosX;
		thumb.transform.position = m_thumbPos;

		m_linkedPos = linked.transform.position;
		// Thumb -2 puts the linked object at 0 and thumb 2 puts it at -4, so it moves left as the
		// thumb moves right.
		m_linkedPos.x = (m_thumbPosX + 2.0f) * -1.0f;
		linked.transform.position = m_linkedPos;
	}

	void OnMouseUp()
	{
	}
	
	void OnMouseDown()
	{
	}
	
	void OnMouseDrag()
	{
		m_mousePos = Input.mousePosition;
		SwipeMove();
	}
	
	void SwipeMove()
	{
		// Only the x of the converted point is used.
		m_thumbPos = Camera.main.ScreenToWorldPoint(m_mousePos);
		SetThumbPosition(m_thumbPos.x);
	}
}
