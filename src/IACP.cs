/*
 * Every three seconds the button shows a random different icon from gameIcons, and pressing it
 * opens gameLinks at the same index, so both arrays must be in the same order.
 */
using UnityEngine;
using UnityEngine.UI;

public class IACP : MonoBehaviour
{

    public Button btnIAP;
    public Sprite[] gameIcons;
    public string[] gameLinks;

    private int gameIndex = 0;
    private int tempIndex = 0;
void Start()
{InvokeRepeating("UpdateInAppPromtion", 0,3);}

    public void InAppPromotion()
    {
        Application.OpenURL(gameLinks[gameIndex]);
    }

    void UpdateInAppPromtion()
    {
        if (gameIcons.Length < 2)
            return;
        do
        {
            tempIndex = Random.Range(0, gameIcons.Length);
        } while (tempIndex == gameIndex);
        gameIndex = tempIndex;
        btnIAP.image.overrideSprite = gameIcons[gameIndex];
    }

}
