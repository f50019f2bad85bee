/*
 * Names how a quality changed; Increased is 0 and so the default, and Unaltered is 4.
 */
namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public enum QualityChangeType
    {
        Increased,
        Decreased,
        Gained,
        Lost,
        Unaltered
    }
}
