/*
 * Captures the game view into a 600-pixel-wide PNG, which is kept in ImageData, written to
 * screenshot.png in persistent data, and shown as a sprite. ScreenIt shows a score and day
 * overlay, flashes and plays the camera sound. The capture coroutine then renders the cameras into
 * a RenderTexture, reads, scales and encodes it, and hides the overlay again, so the overlay is
 * part of the picture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using System.IO;

public class TakeScreenShot : MonoBehaviour
{
    private byte[] imageData;
    [SerializeField]
    private Image image;
    [SerializeField]
    private Image flash;
    [SerializeField]
    private GameObject screenshotAdds;

    RenderTexture texture;
    Sprite shot;
    string savedPath;
    int width;
    int height;

    private void Start()
    {
        texture = new RenderTexture(Screen.width, Screen.height, 24);
        width = 600;
        // Keeps the screen's aspect, so a 1080 by 1920 screen gives 600 by 1067.
        height = Mathf.RoundToInt(width * ((float)Screen.height / (float)Screen.width));
    }

    public void RemoveScreenshotAdds()
    {
        screenshotAdds.SetActive(false);
    }

    private void ShowScreenshotAddons()
    {
        screenshotAdds.SetActive(true);
        screenshotAdds.transform.GetChild(1).GetComponent<TextMeshPro>().text = "Score - " + GameController.instance.score.Score + "\nDay - " + GameController.instance.timeController.Day;
    }

    public void ScreenIt()
    {
        ShowScreenshotAddons();
        Flash();
        GameController.instance.sound.PlaySfx(SFX.camera);
        // Without render texture support nothing is captured and the overlay stays shown.
        if (SystemInfo.supportsRenderTextures)
        {
            StartCoroutine(SaveScreenShot());
        }
    }


    private void Flash()
    {
        // Alpha goes to 0 at once, fades in over 0.25 seconds and out over 0.35, and then the
        // flash is hidden.
        flash.DOFade(0, 0);
        flash.gameObject.SetActive(true);
        flash.DOFade(1, .25f).OnComplete(() => {
            flash.DOFade(0, .35f).OnComplete(()=> {
                flash.gameObject.SetActive(false);
            });
        });
    }

    public string ImagePath
    {
        get
        {
            return savedPath;
        }

    }

    public byte[] ImageData
    {
        get
        {
            return imageData;
        }
    }

    IEnumerator SaveScreenShot()
    {
        // Waits for the frame to end, then lets the main camera and its child cameras render into
        // the texture for 0.2 seconds before pointing them back at the screen.
        yield return new WaitForEndOfFrame();
        Camera.main.targetTexture = texture;
        foreach (Camera c in Camera.main.GetComponentsInChildren<Camera>())
        {
            c.targetTexture = texture;
        }
        yield return new WaitForSeconds(.2f);
        Camera.main.targetTexture = null;
        foreach (Camera c in Camera.main.GetComponentsInChildren<Camera>())
        {
            c.targetTexture = null;
        }
        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        RenderTexture.active = texture;
        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();

        // The full-size texture is freed once scaled; the scaled one stays on as the sprite's
        // texture.
        Texture2D resized = ScaleTexture(screenTexture, width, height);
        Destroy(screenTexture);
        imageData = resized.EncodeToPNG();
        RenderTexture.active = null;
        texture.DiscardContents();

        savedPath = Path.Combine(Application.persistentDataPath, "screenshot.png");
        File.WriteAllBytes(savedPath, imageData);

        // The last capture's picture is released as this one takes its place.
        if (shot != null)
        {
            Destroy(shot.texture);
            Destroy(shot);
        }
        image.sprite = shot = Sprite.Create(resized, new Rect(0, 0, resized.width, resized.height), new Vector2(.5f, .5f), 100);

        RemoveScreenshotAdds();
    }

    Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] rpixels = result.GetPixels(0);
        // Both steps reduce to 1/targetWidth and 1/targetHeight in normalized coordinates. Pixel
        // px maps to column px % targetWidth and row px / targetWidth, so with width 600, px 1205
        // samples u = 5/600 and v = 2/height.
        float incX = (1.0f / (float)source.width) * ((float)source.width / (float)targetWidth);
        float incY = (1.0f / (float)source.height) * ((float)source.height / (float)targetHeight);
        for (int px = 0; px < rpixels.Length; px++) {
            rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * Mathf.Floor(px / targetWidth));
        }
        result.SetPixels(rpixels, 0);
        result.Apply();
        return result;
    }


}
