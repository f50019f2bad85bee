/*
 * Writes text for results: quality changes and their tooltips, difficulty outcomes, second-chance
 * outcomes, and fate, action and avatar changes. It also gives starting and ending experience
 * percentages, as doubles, for a quality change.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;


namespace Priderel.Presentation.Interfaces
{
    public interface IDescribesResults
    {
        string DescribeQualityChange(IQualityChangeMessage changeMessage, Quality associatedQuality);
        string DescribeQualityChangeTooltip(IQualityChangeMessage changeMessage, Quality associatedQuality);
        string DescribeDifficultyResult(IDifficultyResultMessage difficultyMessage, Quality associatedQuality);
        /// <summary>
        /// Takes the second-chance quality, the challenged quality, whether the attempt succeeded
        /// and its cost.
        /// </summary>
        string DescribeSecondChanceResult(Quality secondChanceQuality, Quality challengedQuality, bool succeeded,
            int secondChanceCost);
        double GetStartingXpPercent(IQualityChangeMessage changeMessage, Quality associatedQuality);
        double GetEndXpPercent(IQualityChangeMessage changeMessage, Quality associatedQuality);

        string DescribeFateChange(int changeAmount);
        string DescribeActionChange();
        string DescribeAvatarChange();

    }
}
