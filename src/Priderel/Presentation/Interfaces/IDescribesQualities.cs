/*
 * Turns a quality possession into display text: level and modifier, level description, expanded
 * description, and the percent toward the next level as an int. It also gives a quality's
 * description, equipment status and category appearance.
 */
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Presentation.Enums;


namespace Priderel.Presentation.Interfaces
{
    public interface IDescribesQualities
    {
        string GetQualityLevelAndModifier(BaseQPossession qPossession);
        string GetQualityLevelDescription(BaseQPossession qPossession);
        int GetQualityNextLevelPercent(BaseQPossession qPossession);
        string GetQualityDescription(Quality quality);
        string GetExpandedQualityDescription(BaseQPossession qPossession);
        EquipmentStatus GetEquipmentStatus(BaseQPossession qPossession);
        QualityAppearance GetQualityCategoryAppearance(Quality quality);
    }
}
