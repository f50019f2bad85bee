/*
 * Names three ways of handling a clip, Cut, Fade and PlayClip, valued 0 to 2.
 */
namespace Galdelio.Assets.Code.Galdelio.Audio.Enums
{
    public enum ClipIOType
    {
        Cut,
        Fade,
        PlayClip
    }
}
