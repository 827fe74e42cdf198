/*
 * Holds a score and, each time it is set, shows it in the assigned text, formatted by
 * Tools.getNumericFormatString.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{

public class StopToMatchScoreBoard : MonoBehaviour
{
    public TextMeshPro _scoreText;

    int _score;

    public int Score
    {
        get { return _score; }
        set
        {
            _score = value;
            if (_scoreText != null)
            {
                _scoreText.text = Tools.getNumericFormatString(_score);
            }
        }
    }
}

}
