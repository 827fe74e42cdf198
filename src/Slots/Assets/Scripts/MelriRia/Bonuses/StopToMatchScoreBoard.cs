using UnityEngine;
using TMPro;

namespace MelriRia
{

// The score board of the stop to match bonus: shows the score won so far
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
