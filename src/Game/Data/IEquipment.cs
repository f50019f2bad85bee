/*
 * Equipment that carries quality requirements, is tied to a settable quality and is backed by a
 * GameObject.
 */
using Priderel.Core;
using Priderel.Core.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Data
{
    public interface IEquipment : IRequiresQualities
    {
        Quality AssociatedQuality { get; set; }
        GameObject GameObject { get; }
    }
}
