/*
 * Keeps a chain of Children trailing this object at their original spacing while their rotations
 * sway with a sine wave. Awake records each child's spacing from its starting local y and then
 * reparents all children to a root-level container. Setting ShouldBeDead destroys that container
 * and disables this component, as destroying the object also does.
 */
using System.Linq;
using ModestTree;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  public class RotationFollower : MonoBehaviour
  {
    Transform _root;
    GameObject _childContainer;

    public Transform[] Children;
    public bool ShouldBeDead;
    private float[] _offsets;
    public float Amplitude = 8f;
    public float WaveLength = .5f;
    public float Frequency = 1.5f;
    public float followSpeed;
    private float _randomOffset;

    float sineWaveTimer;

    void Start()
    {
      // Each instance gets its own whole-number phase from −10 to 9, so several followers do not
      // sway in step.
      _randomOffset = UnityEngine.Random.Range(-10, 10);
    }

    void Awake()
    {
      _root = GetComponent<Transform>();

      _offsets = new float[Children.Count()];

      for (int i = 0; i < Children.Count(); i++)
      {
        // A child authored at local y −2 gets an offset of 2 and is then kept 2 units along its
        // parent link's down direction.
        _offsets[i] = -Children[i].localPosition.y;
      }

      _childContainer = new GameObject(gameObject.name + " (followers)");

      Children.ForEach(x => x.SetParent(_childContainer.transform));
    }

    void Update()
    {
      if (ShouldBeDead)
      {
        Destroy(_childContainer);
        enabled = false;
      }

      sineWaveTimer += Time.deltaTime * Frequency;
      while (sineWaveTimer > Mathf.PI * 2.0f)
      {
        sineWaveTimer -= Mathf.PI * 2.0f;
      }

      for (int i = 0; i < Children.Length; i++)
      {
        var child = Children[i];
        var sineWave = Mathf.Sin(_randomOffset + sineWaveTimer - i * WaveLength) * Amplitude;
        bool first = i == 0;
        var root = first ? _root : Children[i - 1];

        child.localRotation = Quaternion.Lerp(child.localRotation, Quaternion.Euler(first ? root.eulerAngles : root.localEulerAngles + new Vector3(0, 0, sineWave)), Time.deltaTime * followSpeed);
        Vector3 pos = root.position - root.up * _offsets[i];
        child.position = pos;
      }
    }

    void OnDestroy()
    {
      Destroy(_childContainer);
    }
  }
}
