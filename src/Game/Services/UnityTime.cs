/*
 * Reads Unity's frame duration and fixed physics step duration through an injectable interface
 * instead of the static API.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
  public class UnityTime : IUnityTime
  {
    public float DeltaTime()
    {
      return UnityEngine.Time.deltaTime;
    }

    public float FixedDeltaTime()
    {
      return UnityEngine.Time.fixedDeltaTime;
    }
  }
}
