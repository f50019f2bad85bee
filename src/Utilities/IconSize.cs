/*
 * Lists the three icon sizes: Normal, Ambient and Small.
 */
namespace Galdelio.Assets.Code.Galdelio.Utilities
{
    public enum IconSize
    {
        Normal,
        Ambient,
        Small
    }
}
