/*
 * Connects the game to Facebook through the Facebook SDK. It initializes the SDK once and logs in
 * with the public_profile permission. It then switches between a logged-in and a logged-out
 * dialogue, and after login fills in the first name and a 128-pixel picture from Graph API calls.
 * QueryScore rebuilds a scroll list with one instantiated panel per app score entry, each loading
 * its picture asynchronously, and SetScore posts a score for the current user. Game time is paused
 * while the SDK's login or overlay is in front.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
public class FBManager : MonoBehaviour {

    public static FBManager FBManager_instance;
    public GameObject DialogueLoggedIn;
    public GameObject DialogueNotLoggedIn;
    public GameObject DialogueUserName;
    public GameObject DialogueProfilePic;
    public Text scoreText;

    public GameObject scoreEntryPanel;
    public GameObject scrollScoreList;
    public static FBManager Instance
    {

        get
        {
            if (FBManager_instance == null)
            {

                FBManager_instance = FindObjectOfType<FBManager>();
                DontDestroyOnLoad(FBManager_instance.gameObject);

            }
            return FBManager_instance;
        }

    }
    void Awake()
    {

        // The first instance becomes the persistent singleton, and any later copy, such as one in
        // a reloaded scene, destroys its own GameObject.
        if (FBManager_instance == null)
        {
            FBManager_instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (this != FBManager_instance)
        {
            Destroy(gameObject);
        }

        // Init runs only when the SDK is not yet up; otherwise, as after a scene reload, the
        // dialogues are set straight from the current login state.
        if (!FB.IsInitialized)
        {
            FB.Init(SetInit, OnHideInit);
        }
        else
        {
            DealWithFBMenues(FB.IsLoggedIn);
        }

        // Loads the row prefab from Resources, replacing whatever was assigned in the Inspector;
        // GetScore clones it for each score entry.
        scoreEntryPanel = Resources.Load("Prefabs/ScoreEntryPanel", typeof(GameObject)) as GameObject;
    }
    void SetInit()
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log("FB is Logged In");
        }
        else
        {
            Debug.Log("FB is Not Logged In");
        }
        DealWithFBMenues(FB.IsLoggedIn);
    }
    /// <summary>
    /// Called by the SDK when its overlay hides or shows the game: timeScale 0 freezes time-scaled
    /// updates and physics while the game is hidden, and 1 resumes them.
    /// </summary>
    void OnHideInit(bool isGameShown)
    {
        if(!isGameShown){
            Time.timeScale =0;
        }else{
            Time.timeScale =1;
        }

    }

    public void FBLogin()
    {

        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        FB.LogInWithReadPermissions(permissions,AuthCallBack);
        // Time stays frozen until the login answers.
        Time.timeScale =0;

    }

    /// <summary>
    /// Runs for every login outcome, and timeScale is restored first so an error does not leave the
    /// game frozen.
    /// </summary>
    void AuthCallBack(IResult result)
    {
        Time.timeScale =1;
        if (result.Error != null)
        {
            Debug.Log(result.Error);
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("FB is Logged In");
            }
            else
            {
                Debug.Log("FB is Not Logged In");
            }
            DealWithFBMenues(FB.IsLoggedIn);

        }

    }


    /// <summary>
    /// When logged in, two independent Graph requests go out, and their callbacks may arrive in
    /// either order to fill the name and picture separately.
    /// </summary>
    void DealWithFBMenues(bool isLoggedIn)
    {
        if (isLoggedIn)
        {
            DialogueLoggedIn.SetActive(true);
            DialogueNotLoggedIn.SetActive(false);

            FB.API("/me?fields=first_name", HttpMethod.GET, DisplayUserName);
            FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, DisplayProfilePic);

        }
        else
        {
            DialogueLoggedIn.SetActive(false);
            DialogueNotLoggedIn.SetActive(true);
        }
    }

    void DisplayUserName(IResult result)
    {
        Text UserName = DialogueUserName.GetComponent<Text>();
        if (result.Error == null)
        {
            UserName.text = "Hi, " + result.ResultDictionary["first_name"];

        }
        else
        {
            Debug.Log(result.Error);
        }
    }
    void DisplayProfilePic(IGraphResult result)
    {
        if (result.Texture != null)
        {
            Image ProfilePic = DialogueProfilePic.GetComponent<Image>();
            // The source rect matches the 128x128 size requested, and the default Vector2 puts the
            // sprite pivot at its bottom-left corner.
            ProfilePic.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
        }
    }

    public void QueryScore()
    {
        FB.API("/app/scores?fields=score,user.limit(30)",HttpMethod.GET, GetScore);
       
    }

    void GetScore(IResult result)
    {
        if (result.Error != null)
        {
            Debug.Log(result.Error);
            return;
        }
        IDictionary<string,object> data = result.ResultDictionary;
        List<object> score_data = (List<object>)data["data"];
        // Clears the previous rows so repeated queries do not stack duplicates.
        foreach(Transform items in scrollScoreList.transform){
            Destroy(items.gameObject);

        }
        foreach(object obj in score_data)
        {
            Dictionary<string,object> entry = (Dictionary<string,object>)obj;
            Dictionary<string,object> user = (Dictionary<string,object>)entry["user"];
            Debug.Log(user["name"].ToString() + " , " + entry["score"].ToString());
            GameObject newScoreEntryPanel = Instantiate(scoreEntryPanel);
            // Passing false keeps the prefab's local layout instead of its world position, so the
            // row fits the scroll list's layout.
            newScoreEntryPanel.transform.SetParent(scrollScoreList.transform,false);

            Transform FName = newScoreEntryPanel.transform.Find("FriendName");
            Transform FPic = newScoreEntryPanel.transform.Find("FriendPic");
            Transform FScore = newScoreEntryPanel.transform.Find("FriendScore");

            Text plyrName = FName.GetComponent<Text>();
            Text plyrScore = FScore.GetComponent<Text>();
            Image FPicImage = FPic.GetComponent<Image>();

            plyrName.text = user["name"].ToString();
            plyrScore.text = entry["score"].ToString();
            // FPicImage is declared inside the loop, so each asynchronous picture callback writes
            // to its own row even though responses arrive after the loop ends; the 120x120 rect
            // below matches the size requested here.
            FB.API(user["id"].ToString() + "/picture?width=120&height=120", HttpMethod.GET, delegate(IGraphResult picResult)
            {
                if(picResult.Error != null)
                {
                    Debug.Log(picResult.RawResult);
                }
                else
                {
                    FPicImage.sprite = Sprite.Create(picResult.Texture, new Rect(0, 0, 120, 120), new Vector2(0,0));

                }


            });


        }
    }

public void SetScore(int score){
        // Graph API POST parameters are passed as string pairs, so the score is sent in its
        // decimal text form.
        Dictionary<string,string> scoreData = new Dictionary<string, string>();
        scoreData["score"] = score.ToString();
        // Posts the given score as-is; the callback logs the error or the raw response.
        FB.API("/me/scores",HttpMethod.POST,delegate(IGraphResult result){

            if (result.Error != null)
            {
                Debug.Log(result.Error);
            }
            else
            {
                Debug.Log("Score Submitted Successfully" + result.RawResult);
            }

        },scoreData);

    }
    public void FBLogOut()
    {
        FB.LogOut();
        DealWithFBMenues(FB.IsLoggedIn);

    }

   
}
