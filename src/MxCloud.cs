/*
 * Scrolls a cloud sprite left at its own speed. Once it passes x -5, it is put back at a random
 * spot to the right with a new size, speed and shade.
 */
using UnityEngine;

public class MxCloud : MonoBehaviour {

    Vector3 vecMove;
    Color newColor;
    private float speed = 2;
    private int scale = 5;

    private float newX;

	void Start () {
        
	}
	

	void Update () {

        Move();
        CheckEnd();
	}


    void Move()
    {
        newX = transform.position.x - Time.deltaTime * speed;
        vecMove = transform.position;
        vecMove.x = newX;
        transform.position = vecMove;
    }

    void CheckEnd()
    {
        if (transform.position.x < -5f)
        {
            ReSpwan();
        }
    }

    void ReSpwan()
    {
        // The integer overloads give x in 10..19 and scale in 3..5, so the three branches below
        // cover every case; y is a float between 3 below and 5 above the camera.
        float newX = UnityEngine.Random.Range(10,20);
        float newY = Random.Range(Camera.main.transform.position.y-3, Camera.main.transform.position.y+5);
        scale = UnityEngine.Random.Range(3, 6);

        // Smaller clouds move slower, are greyer and sort further back; for example, scale 3 moves
        // at 1.5 units per second at sorting order -8.
        if (scale == 3)
        {
            speed = 1.5f;
            SpriteRenderer rend = GetComponent<SpriteRenderer>();
            if (rend)
            {
                rend.sortingOrder = -8;
                rend.color = new Color(0.9f, 0.9f, 0.9f, 1f);
            }
        }
        else if (scale == 4)
        {
            speed = 2;
            SpriteRenderer rend = GetComponent<SpriteRenderer>();
            if (rend)
            {
                rend.sortingOrder = -7;
                rend.color = new Color(0.95f, 0.95f, 0.95f, 1f);
            }
        }
        else if (scale == 5)
        {
            speed = 3;
            SpriteRenderer rend = GetComponent<SpriteRenderer>();
            if (rend)
            {
                rend.color = new Color(1, 1, 1, 1);
                rend.sortingOrder = -6;
            }
        }

        transform.localScale = new Vector3(scale, scale, scale);
      
        vecMove = transform.position;
        vecMove.x = newX;
        vecMove.y = newY;
        transform.position = vecMove;
    }

}
