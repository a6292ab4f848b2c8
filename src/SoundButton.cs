/*
 * Toggle button label and icon for either sound or graphics quality, chosen by the sound field. On
 * enable it calls Click once if its own state disagrees with the game's, so the display matches.
 * Click only flips what is shown, using sprites[1] for on and sprites[0] for off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SoundButton : MonoBehaviour {

    [SerializeField]
    private Sprite[] sprites;
    [SerializeField]
    private Image image;
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private bool sound;

    bool on = true;

    private void OnEnable()
    {
        if (sound)
        {
            if (on != GameController.instance.sound.SoundOn)
            {
                Click();
            }
        }
        else
        {
            if (on != GameController.instance.Quality)
            {
                Click();
            }
        }
    }

    public void Click()
    {
        on = !on;
        if (sound)
        {
            text.text = on ? GameController.instance.lang.Translate("SOUND ON") : GameController.instance.lang.Translate("SOUND OFF");
        }
        else
        {
            text.text = on ? GameController.instance.lang.Translate("HIGH QUALITY") : GameController.instance.lang.Translate("LOW QUALITY");
        }
        image.sprite = on ? sprites[1] : sprites[0];
    }
}
