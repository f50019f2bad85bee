using Priderel.Interfaces.PresentationInterfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    /// <summary>
    /// A plain line of result text that concerns no quality.
    /// </summary>
    public class TextResultPresentation : IResultPresentation
    {
        public bool IsQualityMessage
        {
            get { return false; }
        }

        public string Message { get; set; }
    }
}
