// Namespaces the game imports that hold no types of their own.
namespace Priderel.Presentation.PriderelAssemble
{
}

namespace Priderel.Presentation.PresentationData.Qualities
{
}
