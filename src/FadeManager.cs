/*
 * Fades a full-screen image between transparent white and opaque white by driving its colour from
 * Update. Fade starts a fade, while SameScene and NewScene choose the fade-in or fade-out time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeManager : MonoBehaviour
{

    public static FadeManager Instance { set; get; }
    public Image fadeImage;

    private bool isInTransition;
    private float transition;
    private bool isShowing;
    [HideInInspector]
    public float fadeInTime = 1.25f;
    [HideInInspector]
    public float fadeOutTime = 0.5f;
    private float duration;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // test
        if (Input.GetKeyDown("a"))
        {
            Fade(true, fadeInTime);
        }
        if (Input.GetKeyDown("b"))
        {
            Fade(false, fadeOutTime);
            StartCoroutine(WaitForWhile(fadeOutTime));

        }
        //end
        if (!isInTransition)
            return;

        // transition moves by 1/duration per second, upward when showing and downward when hiding;
        // with fadeInTime 1.25 it climbs 0.8 per second and reaches 1 after 1.25 seconds.
        transition += (isShowing) ? Time.deltaTime * (1 / duration) : -Time.deltaTime * (1 / duration);
        fadeImage.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, transition);

        // The last step overshoots the 0..1 range, but Color.Lerp clamps its t, so the final
        // colour is exactly opaque or transparent.
        if (transition > 1 || transition < 0)
            isInTransition = false;


    }

    public void Fade(bool showing, float duration)
    {
        isShowing = showing;
        isInTransition = true;
        this.duration = duration;
        transition = (isShowing) ? 0 : 1;


    }

    IEnumerator WaitForWhile(float fadeOutTime)
    {
        yield return new WaitForSeconds(fadeOutTime);
    }

    public void SameScene()
    {
        Fade(true, fadeInTime);
    }
    public void NewScene()
    {
        Fade(false, fadeOutTime);
        StartCoroutine(WaitForWhile(fadeOutTime));
    }
}
