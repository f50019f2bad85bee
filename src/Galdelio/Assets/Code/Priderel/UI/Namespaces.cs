// A namespace the game imports that holds no types of its own.
namespace Galdelio.Assets.Code.Priderel.UI.Interfaces
{
}
