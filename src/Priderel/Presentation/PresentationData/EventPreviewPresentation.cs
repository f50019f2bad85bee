using Priderel.Core;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// A storylet card in the list; locked when the character may not open it yet.
    /// </summary>
    public class EventPreviewPresentation
    {
        public EventPreviewPresentation(Event e, Character character, IStoryFormatter formatter)
        {
            Id = e.Id;
            Name = formatter.DescribeStoryText(e.Name, character);
            Description = formatter.DescribeStoryText(e.Description, character);
            Image = e.Image;
            IsLocked = !e.OpenFor(character);
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Image { get; private set; }
        public bool IsLocked { get; private set; }
    }
}
