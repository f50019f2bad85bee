/*
 * Drags a chain of Children behind this object like a tail, each link following the one before it
 * with a sideways sine sway. Awake moves the children under a new root-level container so they
 * stop inheriting this object's transform, and OnDestroy removes that container.
 */
using ModestTree;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  public class Follower : MonoBehaviour
  {
    Transform _root;
    GameObject _childContainer;

    public Transform[] Children;
    public float Offset;
    public float Amplitude = 8f;
    public float WaveLength = .5f;
    public float Frequency = 1.5f;
    public float followSpeed;

    float sineWaveTimer;

    void Awake()
    {
      _root = GetComponent<Transform>();

      _childContainer = new GameObject(gameObject.name + " (followers)");

      Children.ForEach(x => x.SetParent(_childContainer.transform));
    }

    void Update()
    {

      sineWaveTimer += Time.deltaTime * Frequency;
      // Wrapping the timer into the range 0 to 2π keeps the float small without changing the sine.
      while (sineWaveTimer > Mathf.PI * 2.0f)
      {
        sineWaveTimer -= Mathf.PI * 2.0f;
      }

      for (int i = 0; i < Children.Length; i++)
      {
        var child = Children[i];
        // Each link's phase lags by WaveLength times its index, so the wave travels down the
        // chain.
        var sineWave = Mathf.Sin(sineWaveTimer - i * WaveLength) * Amplitude;
        var root = i == 0 ? _root : Children[i - 1];

        child.eulerAngles = Vector3.Lerp(root.eulerAngles, root.eulerAngles + new Vector3(0, 0, sineWave), Time.deltaTime * followSpeed);
        var pos = Vector3.Lerp(child.position, root.position - root.up * Offset + root.right * sineWave, Time.deltaTime * followSpeed);
        var diff = pos - root.position;
        // Clamping keeps each link no more than Offset away from the link before it.
        child.position = root.position + Vector3.ClampMagnitude(diff, Offset);
      }
    }

    void OnDestroy()
    {
      Destroy(_childContainer);
    }
  }
}
