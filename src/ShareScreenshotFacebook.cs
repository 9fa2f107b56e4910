using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;

/// <summary>
/// Shares a screenshot to the player's Facebook photos, initialising and logging in first when
/// needed.
/// </summary>
public class ShareScreenshotFacebook : MonoBehaviour
{
    public GameObject Critical_Flash;
    Texture2D TempSS;
    Vector3 buttonpos = new Vector3();
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Each step that is not ready passes on to the next through its callback, so a single tap
    /// leads to the share.
    /// </summary>
    public void OnClick()
    {
        //Init facebook first
        if (!FB.IsInitialized)
        {
            FB.Init(OnInit);
        }
        //check login
        else if (!FB.IsLoggedIn)
        {
            LoginToFB();
        }
        // Start taking screenshot for share
        else
        {
            StartCoroutine(TakeScreenShot());
        }
    }

    void OnInit()
    {
        if (FB.IsLoggedIn == false)
        {
            // Login if not already done so
            LoginToFB();
            Debug.Log("isLogin = false");
        }
        else
        {
            // Start taking screenshot for share if already init and login facebook
            Debug.Log("isLogin = true");
            StartCoroutine(TakeScreenShot());
        }
    }

    public void LoginToFB()
    {
        Debug.Log("asking for login");
        // The share needs publish permission; a cancelled login stops without sharing.
        FB.LogInWithPublishPermissions(new List<string> { "publish_actions" }, LoginResult);
    }

    void LoginResult(IResult result)
    {
        Debug.Log("Login Result : " + result);
        if (result.Cancelled == false)
        {
            //share on login comlete
            StartCoroutine(TakeScreenShot());
        }
    }

    public void ShareScreenShot(Texture2D screenShot)
    {
        // Share the image
        byte[] pngData = screenShot.EncodeToJPG();
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", pngData, "ScreenShot.png");
        wwwForm.AddField("message", "check my game \nhttps://play.google.com/store/apps/details?id=com.example.game");
        FB.API("me/photos", HttpMethod.POST, ShareScreenShotCallBack, wwwForm);
    }

    void ShareScreenShotCallBack(IResult result)
    {
        Debug.Log("Done Sharing : " + result.RawResult);
        //show back button
        GameObject.Find("Share_Button").transform.localPosition = buttonpos;
    }

    IEnumerator TakeScreenShot()
    {
        Debug.Log("taking screenshot");
        //hide UIs
        TweenAlpha.Begin(GameObject.Find("Left_UI_Panel"), 0.3f, 0);
        TweenAlpha.Begin(GameObject.Find("Top_UI_Panel"), 0.3f, 0);
        TweenAlpha.Begin(GameObject.Find("SS_Component"), 0.3f, 1);
        // The button position is saved so the share callback can put it back after it was moved
        // away.
        buttonpos = GameObject.Find("Share_Button").transform.localPosition;
        GameObject.Find("Share_Button").transform.localPosition = new Vector3(-3000.0f, -3000.0f, 0);
        //wait for removed UI dicplaying
        yield return new WaitForSeconds(1f);

        // wait for graphics to render
        yield return new WaitForEndOfFrame();
        // create a texture to pass to encoding
        TempSS = new Texture2D(Screen.width, Screen.height);
        // put buffer into texture
        TempSS.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        TempSS.Apply();

        //share a screenshot
        ShareScreenShot(TempSS);


        //flash effect
        Instantiate(Critical_Flash, new Vector3(0.0f, 0.0f, -5f), Quaternion.identity);
        //show back all UIs
        TweenAlpha.Begin(GameObject.Find("Left_UI_Panel"), 0.3f, 1f);
        TweenAlpha.Begin(GameObject.Find("Top_UI_Panel"), 0.3f, 1f);
        TweenAlpha.Begin(GameObject.Find("SS_Component"), 0.3f, 0);
    }
}
