/*
 * Moves one swarm member toward its target transform plus a wandering offset, turns it to face
 * either that point or a shared look target, and eases its scale. SetTargets must be called before
 * the first ProcessUpdate, because ProcessUpdate reads _target. A Randomize coroutine picks a new
 * speed, offset and scale at random intervals. Scatter sets _dispersing so that Randomize leaves
 * the offsets alone while SetDirectionTemp jitters them.
 */
#region using

using System;
using System.Collections;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using UnityEngine;

#endregion

namespace Galdelio.Assets.Code.Galdelio.Art.Animations.Flocking
{
  public class Swarmlet : MonoBehaviour
  {
    /// <summary>
    /// Speeds are drawn from 60% to 100% of MaxSpeed, so a MaxSpeed of 10 gives speeds from 6 to
    /// 10.
    /// </summary>
    const float _MinSpeedPercent = 0.6f;

    Transform _trans;
    Transform _target;
    
    float _speed;
    float _swarmRadius;

    private Vector3 _targetOffset = new Vector2(0.0f, 0.0f);
    private Vector3 _currentOffset = new Vector2(0.0f, 0.0f);

    private float _targetScale = 1.0f;
    private Vector3 _instanceScale = Vector3.zero;
    private UnityEngine.Rendering.SortingGroup _sortingGroup;

    private bool _dispersing = false;


    public float MaxSpeed;
    public float AIUpdate = 1.0f;
    public float TurnSpeed = 0.05f;
    public float MinSize;
    public float MaxSize;
    public float MinLookDistance = 50.0f;
    public Color Color1 = Color.white;
    public Color Color2 = Color.white;

    public SpriteRenderer[] SpritesToTint;
    

    private float _minSpeed
    {
      get { return MaxSpeed * _MinSpeedPercent; }
    }


    void Awake()
    {
      _trans = GetComponent<Transform>();
      _sortingGroup = GetComponent<UnityEngine.Rendering.SortingGroup>();
      // Order 1 is the middle layer; Randomize moves swarmlets larger than normal to 2 and smaller
      // ones to 0, so bigger members draw in front.
      _sortingGroup.sortingOrder = 1;
      var scale = UnityEngine.Random.Range(MinSize, MaxSize);
      // Each instance keeps one random base size, and later scale changes multiply this size by
      // _targetScale.
      _instanceScale = new Vector3(scale, scale);
      _trans.localScale = _instanceScale;
    }

    void TintSprites()
    {
      foreach (var sprite in SpritesToTint)
      {
        sprite.color = Color.Lerp( Color1, Color2, UnityEngine.Random.Range(0,1f) );
      }
    }

    public void Scatter(float size, float duration)
    {
      _dispersing = true;
      StartCoroutine(SetDirectionTemp(size, duration));
    }


    IEnumerator SetDirectionTemp(float size, float duration)
    {
      float time = 0.0f;

      while (time < duration)
      {
        // On every frame of the scatter, both offsets snap to a new random point in a square of
        // ±size, so the swarmlet darts about instead of easing.
        _currentOffset = new Vector3(UnityEngine.Random.Range(-size, size), UnityEngine.Random.Range(-size, size));
        _targetOffset = _currentOffset;
        time += Time.deltaTime;
        yield return null;
      }

      _dispersing = false;
    }

    void Start()
    {
      StartCoroutine(Randomize());
      TintSprites();
    }


    public void ProcessUpdate(Vector3 lookTarget)
    {
      Vector3 currentTarget = _target.position + _currentOffset;
      _trans.position = Vector2.MoveTowards(_trans.position, currentTarget, _speed * Time.deltaTime);


      // If lookTarget is zero, or the swarmlet is further than MinLookDistance from its own target
      // point, it faces where it is going; otherwise it faces lookTarget.
      Vector3 lookPos = lookTarget == Vector3.zero ? currentTarget : (Vector2.Distance(_trans.position, currentTarget) > MinLookDistance) ? currentTarget : lookTarget;

      // Turning lerps the right vector toward the look direction, so local right serves as the
      // forward axis.
      _trans.right = Vector3.Lerp(_trans.right, lookPos - _trans.position, TurnSpeed * Time.deltaTime);

      // New offsets from Randomize are blended in over several frames rather than jumped to.
      _currentOffset = Vector3.Lerp(_currentOffset, _targetOffset, Time.deltaTime);

      _trans.localScale = Vector3.Lerp(_trans.localScale, _instanceScale * _targetScale, Time.deltaTime);
    }


    public void SetTargets(Transform moveTarget, float swarmRadius)
    {
      _target = moveTarget;
      _swarmRadius = swarmRadius;
    }


    IEnumerator Randomize()
    {
      while (true)
      {
        if (!_dispersing)
        {
          _speed = UnityEngine.Random.Range(_minSpeed, MaxSpeed);
          _targetOffset = new Vector2(UnityEngine.Random.Range(-_swarmRadius, _swarmRadius), UnityEngine.Random.Range(-_swarmRadius, _swarmRadius));
          _targetScale = UnityEngine.Random.Range(0.8f, 1.2f);

          if (_targetScale > 1.0f)
          {
            _sortingGroup.sortingOrder = 2;
          }
          else if (_targetScale < 1.0f)
          {
            _sortingGroup.sortingOrder = 0;
          }
        }

        // The wait argument lies between half and one and a half times AIUpdate; with AIUpdate at
        // 1 it ranges from 0.5 to 1.5, so swarm members do not re-plan together.
        yield return Yielders.Get(UnityEngine.Random.Range(AIUpdate*0.5f, AIUpdate*1.5f));
      }
    }
  }
}
