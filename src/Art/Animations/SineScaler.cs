/*
 * Pulses the scale of each child around its starting scale with a cosine wave whose phase lags by
 * WaveLength per child.
 */
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  public class SineScaler : MonoBehaviour
  {
    public Transform[] Children;

    public float Amplitude = 8f;
    public float WaveLength = .5f;
    public float Frequency = 1.5f;
    private Vector2[] _startScale;

    float sineWaveTimer;
    public float ScaleMod;

    void Awake()
    {
      _startScale = new Vector2[Children.Count()];

      for (int i = 0; i < Children.Count(); i++)
      {
        _startScale[i] = new Vector2(Children[i].localScale.x, Children[i].localScale.y);
      }
    }

    void Update()
    {
      sineWaveTimer += Time.deltaTime * Frequency;
      while (sineWaveTimer > Mathf.PI * 2.0f)
      {
        sineWaveTimer -= Mathf.PI * 2.0f;
      }

      for (int i = 0; i < Children.Length; i++)
      {
        
        var sineWave = Mathf.Cos(sineWaveTimer - i * WaveLength) * Amplitude;

        // Mathf.Lerp clamps its factor to 0..1. For the negative half of the cosine, each child
        // therefore rests at its start scale, and once the wave reaches 1 it sits at start scale
        // times ScaleMod. With Amplitude 8, that happens once the cosine passes 0.125, so the
        // pulse spends most of its time at these two ends.
        Children[i].localScale = new Vector3(Mathf.Lerp(_startScale[i].x, _startScale[i].x * ScaleMod, sineWave), Mathf.Lerp(_startScale[i].y, _startScale[i].y * ScaleMod, sineWave));
      }
    }
  }
}
