/*
 * Drives a falling box: a drop sound on first collision, a single upward push for balloon boxes,
 * and a splash and vibration once it drops below the water line. Past a lower limit it is removed,
 * and during play that either ends the game or offers an ad.
 */
using UnityEngine;

public enum BoxType
{
	BT_WOOD,
	BT_PAPER,
	BT_STONE,
	BT_STEEL,
	BT_BALLOON
};

public class MxBox : MonoBehaviour {

    public BoxType boxType;
    private bool wasVibrate = false;
    private bool wasPlaySound = false;
    private bool isFallWater =false;
    private bool isBounce = false;

	void Start () {
    }
	

	void Update () {
       

        if (transform.position.y <-7)
        {
            Destroy(gameObject);
            // Destroy takes effect at the end of the frame, so the game-mode check still runs;
            // when a video is ready, the continue dialogue is shown instead of ending the game.
            if (MxGameMgr.GetInstance().GetGameMode() == GameMode.GM_PLAY)
            {
                if (!UnityAdsManager.Instance.isVideoReady)
                    MxGameMgr.GetInstance().SetGameMode(GameMode.GM_END);
                else
                    MxUIMgr.GetInstance().adDialogue.SetActive(true);
               
            }
            
        }

        if (transform.position.y < -3.5 && !isFallWater)
        {
            isFallWater = true;
            Vibrate();
            if(MxGameMgr.GetInstance().GetGameMode() == GameMode.GM_PLAY)
            {
                MxSoundMgr.GetInstance().PlayWater();
                MxGameMgr.GetInstance().MakeWaterDrop(transform.position);
            }
        }
	}

    void OnCollisionEnter2D(Collision2D p_collision)
    {
        if (!wasPlaySound)
        {
            wasPlaySound = true;
            MxSoundMgr.GetInstance().PlayDrop(); 
        }

        if(!isBounce && boxType == BoxType.BT_BALLOON)
        {
            isBounce = true;
            // One push of 55 upward, on the first contact only, guarded by isBounce.
            GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 55));
        }
    }
 

    void Vibrate()
    {
        if (!MxOptionMgr.GetInstance().GetOffVibrate())
            Handheld.Vibrate();
    }



}
