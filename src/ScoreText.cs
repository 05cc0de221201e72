/*
 * Shows the latest total from ScoreManager.NewScore in the TMP_Text on this object, subscribing
 * while enabled and unsubscribing when disabled.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_Text))]
public class ScoreText : MonoBehaviour
{
    private TMP_Text text;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TMP_Text>();
    }

    private void OnEnable()
    {
        ScoreManager.NewScore += UpdateScoreText;
    }

    private void OnDisable()
    {
        ScoreManager.NewScore -= UpdateScoreText;
    }

    private void UpdateScoreText(int score)
    {
        text.text = score.ToString();
    }

}
