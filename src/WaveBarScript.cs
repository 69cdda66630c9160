/*
 * Fills a wave progress bar and sets its label each frame from the StartupSetup singleton's state.
 * Outside the fifth wave, or once score reaches 2655, the fill comes from how far countToNextWave
 * has fallen from WaveChangeNumber. Inside the fifth wave below 2655, the fill comes from the
 * score gained since the current rank segment began, measured toward 955, 1655 or 2655. The bars
 * ease toward the fill and toward a color given by ReceiveNewColor, but only while playing.
 * ResetVariables clears the segment flags so that a new run captures its starting scores again.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveBarScript : MonoBehaviour
{
    // each element has different alpha color coded this way
    public Image innerBar;
    public Image outerBarLeft;
    public Image outerBarRight;
    float currentBarAmount;
    bool toNextWave;
    Color targetColor;

    bool firstTimeWaveToRank3, firstTimeWaveToRank4, firstTimeWaveToRank5;
    float maxWaveBar;
    int switchedScore;

    public Text waveIndicatorText;

    void Update()
    {
        // when not in fifth wave
        if (!StartupSetup.Instance.IsFifthWave() || StartupSetup.Instance.score >= 2655)
        {
            if (StartupSetup.Instance.tutorialEnabled)
            {
                // The tutorial adds 3 to the divisor, so its bar fills more slowly: with 15 and a
                // count of 1, the fill is (1/17)*(14/2), about 0.41.
                currentBarAmount = (1f / ((StartupSetup.Instance.WaveChangeNumber() + 3) - 1)) * ((StartupSetup.Instance.WaveChangeNumber() - StartupSetup.Instance.countToNextWave) / 2f);
            }
            else
            {
                // Halving makes the fill top out at 0.5. With 15 and a count of 5, (1/14)*(10/2)
                // is about 0.36; a count of 1 gives exactly 0.5.
                currentBarAmount = (1f / (StartupSetup.Instance.WaveChangeNumber() - 1)) * ((StartupSetup.Instance.WaveChangeNumber() - StartupSetup.Instance.countToNextWave) / 2f);
            }
            // don't show until the rank 5 is not complete
            if (StartupSetup.Instance.score >= 2655 && StartupSetup.Instance.fifthWaveStage < 1)
            {
                waveIndicatorText.text = "";
            }
            else if (!(StartupSetup.Instance.score >= 2655 && StartupSetup.Instance.fifthWaveStage == 0))
            {
                if (StartupSetup.Instance.score >= 2655)
                {
                    waveIndicatorText.text = AutoLanguage("Challenge ", "Zorluk ") + StartupSetup.Instance.fifthWaveStage;
                }
                else
                {
                    // Waves One to Four hold the values 5 to 8, so subtracting 4 gives 1 to 4. No
                    // member has those values, so they print as numbers, for example "Wave 1/5".
                    waveIndicatorText.text = AutoLanguage("Wave ", "Aşama ") + (StartupSetup.Wave)((int)StartupSetup.Instance.wave - 4) + "/5";
                }
            }
        }
        else if (StartupSetup.Instance.IsFifthWave() && StartupSetup.Instance.score < 2655)
        {
            if (StartupSetup.Instance.score < 955 && StartupSetup.Instance.hRank < 3)
            {
                if (!firstTimeWaveToRank3)
                {
                    firstTimeWaveToRank3 = true;
                    switchedScore = StartupSetup.Instance.score;
                    // The start score and span are captured once per segment. Entering at 400
                    // gives a span of 555; at a score of 677 the fill is (277/2)/555, about 0.25.
                    maxWaveBar = 955 - StartupSetup.Instance.score;
                }
                waveIndicatorText.text = AutoLanguage("Rank 3/5", "Rütbe 3/5");
                currentBarAmount = (1f / (maxWaveBar)) * ((StartupSetup.Instance.score - switchedScore) / 2f);
            }
            else if(StartupSetup.Instance.score < 1655 && StartupSetup.Instance.hRank < 4)
            {
                if (!firstTimeWaveToRank4)
                {
                    firstTimeWaveToRank4 = true;
                    switchedScore = StartupSetup.Instance.score;
                    maxWaveBar = 1655 - StartupSetup.Instance.score;
                }
                waveIndicatorText.text = AutoLanguage("Rank 4/5", "Rütbe 4/5");
                currentBarAmount = (1f / (maxWaveBar)) * ((StartupSetup.Instance.score - switchedScore) / 2f);
            }
            else if(StartupSetup.Instance.score < 2655)
            {
                if (!firstTimeWaveToRank5)
                {
                    firstTimeWaveToRank5 = true;
                    switchedScore = StartupSetup.Instance.score;
                    maxWaveBar = 2655 - StartupSetup.Instance.score;
                }

                currentBarAmount = (1f / (maxWaveBar)) * ((StartupSetup.Instance.score - switchedScore) / 2f);
            }

            // These labels replace the one set above: scores from 1655 to below 2655 show rank 5,
            // and otherwise hRank 5 shows the warm-up text.
            if (StartupSetup.Instance.score < 2655 && StartupSetup.Instance.score >= 1655)
            {
                waveIndicatorText.text = AutoLanguage("Rank 5/5", "Rütbe 5/5");
            }               
            else if (StartupSetup.Instance.hRank == 5)
            {
                waveIndicatorText.text = AutoLanguage("Warm Up", "Isınma Turu");
            }
        }
        if (StartupSetup.Instance.tutorialEnabled)
        {
            waveIndicatorText.text = AutoLanguage("Tutorial", "Eğitim");
        }


        if (StartupSetup.Instance.IsPlaying())
        {
            // Lerp with a scaled deltaTime eases the fill toward its target over several frames
            // instead of jumping.
            outerBarLeft.fillAmount = Mathf.Lerp(outerBarLeft.fillAmount, currentBarAmount, Time.deltaTime * 5);
            outerBarRight.fillAmount = Mathf.Lerp(outerBarRight.fillAmount, currentBarAmount, Time.deltaTime * 5);
            outerBarLeft.color = Color.Lerp(outerBarLeft.color, targetColor, Time.deltaTime * 3);
            outerBarRight.color = Color.Lerp(outerBarRight.color, targetColor, Time.deltaTime * 3);
        }
    }

    string AutoLanguage(string textEn, string textTr)
    {
        string returnText = "";
        // Any language other than En or Tr gets an empty string.
        if (GUIManager.Instance.currentLang == GUIManager.Lang.En)
        {
            returnText = textEn;
        }
        else if (GUIManager.Instance.currentLang == GUIManager.Lang.Tr)
        {
            returnText = textTr;
        }
        return returnText;
    }

    public void ReceiveNewColor(Color newColor)
    {
        targetColor = newColor;
    }

    public void ResetVariables()
    {
        // Without this reset, later fifth waves would reuse the previous run's start score and
        // span.
        firstTimeWaveToRank3 = false;
        firstTimeWaveToRank4 = false;
        firstTimeWaveToRank5 = false;
    }
}
