/*
 * Shows the best score as label, colon, score, taking only updates flagged as best; UpdateInfo
 * redraws with the stored score after the label changes.
 */
namespace GameResources.Scripts.UI.ScoreUi
{
    public class BestScoreShower : ScoreShower
    {
        public override void UpdateScore(int score, bool bestScore)
        {
            if (bestScore)
            {
                CurrentScore = score;
                Text.text = ScoreText + ": " + score;
            }
        }

        public override void UpdateInfo()
        {
            Text.text = ScoreText + ": " + CurrentScore;
        }
    }
}
