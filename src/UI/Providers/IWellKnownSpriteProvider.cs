/*
 * Contract for getting sprites: five fixed ones as properties, and any other looked up by name.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Providers
{
    public interface IWellKnownSpriteProvider
    {
        Sprite Iron { get; }
        Sprite Veils { get; }
        Sprite Mirrors { get; }
        Sprite Hearts { get; }
        Sprite Sovereigns { get; }
        Sprite GetByName(string name);
    }
}
