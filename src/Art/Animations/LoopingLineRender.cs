/*
 * Scrolls the line renderer's texture horizontally by ScrollSpeed per second. The offset resets to
 * zero once it passes 1, or −1 when ScrollSpeed is negative, depending on the scroll direction.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  [RequireComponent(typeof(LineRenderer))]
  public class LoopingLineRender : MonoBehaviour
  {
    LineRenderer _renderer;
    float _curOffset;
    public float ScrollSpeed;

    void Awake()
    {
      _renderer = GetComponent<LineRenderer>();
    }

    private void Update()
    {
      _curOffset += Time.deltaTime * ScrollSpeed;

      if (ScrollSpeed > 0.0f)
      {
        if (_curOffset > 1.0f)
        {
          _curOffset = 0.0f;
        }
      }
      else if (_curOffset < -1.0f)
      {
        _curOffset = 0.0f;
      }

      _renderer.material.mainTextureOffset = new Vector2(_curOffset, 0.0f);
    }
  }
}
