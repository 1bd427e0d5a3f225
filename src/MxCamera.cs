/*
 * Moves and zooms the main camera, either instantly or in equal steps over a number of frames. The
 * animated move also repositions the score display after every step.
 */
using UnityEngine;
using System.Collections;

public class MxCamera : MonoBehaviour {
    public static MxCamera instance;

    void Awake()
    {
        instance = this;
    }

	void Start () {
	
	}

    public void ZoomCamera(float p_zoom,bool p_animated,float p_frame)
    {
        if(!p_animated)
            Camera.main.orthographicSize = p_zoom;
        else
            StartCoroutine(ZoomCameraCo(p_zoom, p_frame));
    }

    IEnumerator ZoomCameraCo(float p_zoom, float p_frame)
    {
        // p_frame is a frame count: zooming from size 5 to 8 over 30 frames adds 0.1 per frame,
        // and afterwards the size is snapped to the exact target.
        float zoomPer = (p_zoom - Camera.main.orthographicSize) / p_frame;
        while (Mathf.Abs(Camera.main.orthographicSize - p_zoom) > 0.01f)
        {
            Camera.main.orthographicSize += zoomPer;
            yield return null;
        }

        Camera.main.orthographicSize = p_zoom;
    }


    public void MoveCamera(Vector3 p_moveTo , bool p_animated,float p_frame)
    {
        if (!p_animated)
            Camera.main.transform.position = p_moveTo;
        else
            StartCoroutine(MoveCameraCo(p_moveTo, p_frame));
    }

    IEnumerator MoveCameraCo(Vector3 p_moveTo, float p_frame)
    {
        // Only y is animated and z is kept, while x jumps straight to the target at the final
        // assignment.
        p_moveTo.z = Camera.main.transform.position.z;
        Vector3 vecCam = Camera.main.transform.position;
        float perY = (p_moveTo.y - vecCam.y) / p_frame;

        while (Mathf.Abs(vecCam.y - p_moveTo.y) > 0.01f)
        {
            vecCam.y += perY;
            Camera.main.transform.position = vecCam;
            MxUIMgr.GetInstance().SetScorePosition();
            yield return null;
        }

        Camera.main.transform.position = p_moveTo;
        MxUIMgr.GetInstance().SetScorePosition();
    }


}
