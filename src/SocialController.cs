/*
 * Connects the game to the Facebook SDK and Google Play Games. It shares a link, with an uploaded
 * screenshot when one exists, and it posts and shows a leaderboard score. Facebook starts in
 * Awake, and Google Play starts one second after Start, which also sets the share link that both
 * share paths use. The share button stays disabled from a tap until the upload fails or Facebook
 * answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SocialController : MonoBehaviour {


    const string scoreBoardId = "LEADERBOARD_ID_PLACEHOLDER";

    private string shareLink;

    [SerializeField]
    private Button fbShareButton;

    private void Start()
    {
        Invoke("StartGoogle", 1f);
    }

    void StartGoogle()
    {
         GooglePlayGames.PlayGamesPlatform.Activate();
        shareLink = "https://play.google.com/store/apps/details?id=com.example.survival";
        Social.localUser.Authenticate((bool success) =>
        {
        });
    }

    private void Awake()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            MyAnalytics.LogFail("failed to init fb");
        }
    }

    /// <summary>
    /// Pauses game time while the Facebook UI hides the game and resumes it when the game shows
    /// again.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }


    public void PostFacebook()
    {
        MyAnalytics.LogClick("PostFB", "Click");
        GameController.instance.sound.PlayClick();
        // The button stays disabled until UploadCallBack or a failed upload turns it back on, so a
        // second tap can't start another share in the meantime.
        fbShareButton.interactable = false;
        if (GameController.instance.screenshot.ImageData != null)
        {
            StartCoroutine(UploadAndShareIt());
        }
        else
        {
            PostFacebookWithoutImage();
        }
    }

    public void PostFacebookWithoutImage()
    {
        MyAnalytics.LogClick("PostFBWOImage", "Click");
        GameController.instance.sound.PlayClick();
        FB.ShareLink(new System.Uri(shareLink),
          "Pixel Survival Game",
          "A survival game where you mine and craft trying to survive.",
          new System.Uri("http://www.games.example/app/images/maninsuit.png"),
          UploadCallBack);
    }

    IEnumerator UploadAndShareIt()
    {
        // The name joins a timestamp, down to ten-thousandths of a second, with the device id, so
        // uploads from different devices or moments don't share a name. The shared image URL is
        // built from the same name.
        string fileName = "survive" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + "_" + SystemInfo.deviceUniqueIdentifier + ".png";

        string uploadURL = "http://www.games.example/2048/upload.php";

        WWWForm wwwForm = new WWWForm();

        wwwForm.AddBinaryData("image", GameController.instance.screenshot.ImageData, fileName);
        WWW upload = new WWW(uploadURL, wwwForm);
        yield return upload;

        if (upload.error == null)
        {
            FB.ShareLink(new System.Uri(shareLink),
              "Pixel Survival Game",
              "A survival game where you must mine, craft, and upgrade to survive.",
              new System.Uri("http://www.games.example/2048/2048images/" + fileName),
              UploadCallBack);
        }
        else
        {
            fbShareButton.interactable = true;
            MyAnalytics.LogClick("ImageUploadFail", "Click");
        }
    }

    /// <summary>
    /// Cancelled or errored shares log a failure; any other result logs success, whether or not a
    /// post id came back.
    /// </summary>
    private void UploadCallBack(IShareResult result)
    {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            MyAnalytics.LogFail("FB Fail");
        }
        else if (!string.IsNullOrEmpty(result.PostId))
        {
            MyAnalytics.LogSuccess("FBPosted");
        }
        else
        {
            MyAnalytics.LogSuccess("FBPosted");
        }
        fbShareButton.interactable = true;
    }

    public void PostTwitter()
    {
    }

    /// <summary>
    /// A set fingHacker flag replaces the score with 12345. Once the user is signed in, some scores
    /// are sent as 0: any score over 30,000,000, any score that is not a multiple of 5, and any
    /// score reported while the kSavePathH save exists. For example, 1235 is sent as 0 and 1240 is
    /// sent as is.
    /// </summary>
    public void PostHighScore(int score)
    {

        if (GameController.fingHacker)
        {
            score = 12345;
        }
        if (Social.localUser.authenticated)
        {
            if (score > 30000000 || ES2.Exists(Definitions.kSavePathH) || score % 5 != 0)
            {
                score = 0;
            }
            Social.ReportScore(score, scoreBoardId, (bool success) =>
            {
            });
        }
    }

    public void GetHighScores()
    {
        MyAnalytics.LogClick("Scores", "Click");
        GameController.instance.sound.PlayClick();
        Social.localUser.Authenticate((bool success) =>
        {
            // Set whether or not sign-in succeeds; only the leaderboard UI waits on success.
            PlayerPrefs.SetInt("googleplay", 1);
            if (success)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(scoreBoardId);
            }
        });
    }
}
