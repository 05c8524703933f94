/*
 * Data record extending DocCombo with a minimum and maximum time in seconds and a stage reward
 * percentage. It stores these values as given and leaves their meaning and ranges to the code that
 * reads them.
 */
namespace ClashOfClickers.Documents
{
    public class DocBuilderCrowReward : DocCombo
    {
        private float _minTimeInSeconds;
        private float _maxTimeInSeconds;
        private float _stageRewardPercentage;

        public float MinTimeInSeconds
        {
            get { return _minTimeInSeconds; }
            set { _minTimeInSeconds = value; }
        }
        public float MaxTimeInSeconds
        {
            get { return _maxTimeInSeconds; }
            set { _maxTimeInSeconds = value; }
        }
        public float StageRewardPercentage
        {
            get { return _stageRewardPercentage; }
            set { _stageRewardPercentage = value; }
        }
    }
}
