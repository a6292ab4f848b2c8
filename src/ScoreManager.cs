/*
 * Keeps the running score and shows it in a text field. AddScore animates the new total with a
 * quarter-second numeral scramble, while Reset and Load set the text at once.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;

public class ScoreManager : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI scoreText;

    int score;

    public void Save()
    {
        ES2.Save(score, Definitions.kSavePath + "&tag=score");
    }

    private void Awake()
    {
        score = 0;
    }

    public void Reset()
    {
        score = 0;
        scoreText.text = score.ToString();
    }

    public int Score
    {
        get
        {
            return score;
        }
    }

    public void  Load()
    {
        // Without a saved score, Load keeps the current value and only refreshes the text.
        if (ES2.Exists(Definitions.kSavePath + "&tag=score"))
        {
            score = ES2.Load<int>(Definitions.kSavePath + "&tag=score");
        }
        scoreText.text = score.ToString();
    }

    public void AddScore(int score)
    {
        this.score += score;
        scoreText.DOText(this.score.ToString(), .25f, true, ScrambleMode.Numerals);
    }
}
