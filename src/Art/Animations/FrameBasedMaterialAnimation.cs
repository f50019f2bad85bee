/*
 * Animates the mesh material's main texture by stepping through Textures, either looping from the
 * last frame back to the first or bouncing forward and back. Awake takes the renderer's material
 * and shows the first texture, so Textures must hold at least one entry. In ping-pong mode,
 * AnimForward and AnimBackward start each other in turn and share _currentFrame.
 */
using System.Collections;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  [RequireComponent(typeof(MeshRenderer))]
  public class FrameBasedMaterialAnimation : MonoBehaviour
  {
    private Material _material;
    private int _currentFrame = 0;
    public Texture[] Textures;
    public bool PingPong;

    int _lastFrame => Textures.Count() - 1;

    private void Awake()
    {
      _material = GetComponent<MeshRenderer>().material;
      _material.mainTexture = Textures[0];
    }
	

    void Start ()
    {
      // Frames change every 0.05 s, which is 20 per second. A single texture has nothing to
      // ping-pong between, so it loops on its one frame.
      StartCoroutine(PingPong && _lastFrame > 0 ? AnimForward() : AnimLoop());
    }

    IEnumerator AnimLoop()
    {
      while (true)
      {
        _material.mainTexture = Textures[_currentFrame];

        if (_currentFrame == _lastFrame)
        {
          _currentFrame = 0;
        }
        else
        {
          _currentFrame++;
        }

        yield return Yielders.Get(0.05f);
      }
    }

    IEnumerator AnimForward()
    {
      while (_currentFrame < _lastFrame)
      {
        _material.mainTexture = Textures[_currentFrame];
        _currentFrame++;
        yield return Yielders.Get(0.05f);
      }

      // The forward pass stops on the last frame without showing it, and AnimBackward shows that
      // frame first, so the end frames are not doubled; with 3 textures the order is 0, 1, 2, 1,
      // 0, 1, 2, and so on.
      StartCoroutine(AnimBackward());
    }

    IEnumerator AnimBackward()
    {
      while (_currentFrame > 0)
      {
        _material.mainTexture = Textures[_currentFrame];
        _currentFrame--;
        yield return Yielders.Get(0.05f);
      }

      StartCoroutine(AnimForward());
    }
  }
}
