/*
 * Carries the text, outcome, chance and image of one challenge roll. IsQualityMessage is always
 * false, which sets it apart from quality-change results.
 */
using Priderel.Interfaces.PresentationInterfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    /// <summary>
    /// The outcome of one challenge roll.
    /// </summary>
    public class DifficultyResultPresentation : IResultPresentation
    {
        public bool IsQualityMessage
        {
            get { return false; }
        }

        public string Message { get; set; }
        public bool Succeeded { get; set; }
        public int Chance { get; set; }
        public string ImageName { get; set; }
    }
}
