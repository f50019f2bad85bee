/*
 * Lets an object have its volume set from a single float level.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Audio.Interfaces
{
    public interface IAffectsVolume
    {
        void SetVolume(float level);
    }
}
