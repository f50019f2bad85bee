/*
 * Spawns SwarmCount Swarmlet instances scattered around MoveTarget and keeps them in a container
 * under this object. Each frame it drives every swarmlet toward AgentAnimationManager.TargetPos.
 * Awake must build the container before Start fills the array, because InitSwarm parents each
 * instance to it. Disperse and Kill both act on the same array: Disperse makes each live swarmlet
 * jitter briefly, and Kill replaces them one at a time with DeathPrefab copies.
 */
#region using

using ModestTree;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galdelio.Assets.Code.Galdelio.Art.Managers;
using Galdelio.Assets.Code.Galdelio.Utilities;

#endregion

namespace Galdelio.Assets.Code.Galdelio.Art.Animations.Flocking
{
  public class SwarmController : MonoBehaviour
  {
    public GameObject Prefab;
    public GameObject DeathPrefab;
    public int SwarmCount;
    public float SwarmRadius;
    public Transform MoveTarget;
    Transform _swarmContainer;
    Swarmlet [] _swarm;
    public AgentAnimationManager AgentAnimationManager;

    void Awake()
    {
      _swarmContainer = new GameObject(Prefab.name + " swarm container").GetComponent<Transform>();
      _swarmContainer.SetParent(transform);
    }

    void Start()
    {
      InitSwarm();
    }


    void Update()
    {
      // Swarmlets already swapped out by Kill are skipped.
      _swarm.Where(x => x != null).ForEach( x => x.ProcessUpdate(AgentAnimationManager.TargetPos));
    }



    void InitSwarm()
    {
      _swarm = new Swarmlet[SwarmCount];

      for (int i = 0; i < SwarmCount; i++)
      {
        // Each spawn point is MoveTarget's x and y plus a random point inside a disc of
        // SwarmRadius, so with a radius of 3 a swarmlet lands at most 3 units away.
        Vector2 instancePos = new Vector2(MoveTarget.position.x, MoveTarget.position.y) + (Random.insideUnitCircle * SwarmRadius);

        var instance = Instantiate(Prefab, instancePos, Quaternion.identity);

        instance.transform.SetParent(_swarmContainer);

        var swarmlet = instance.GetComponent<Swarmlet>();

        swarmlet.SetTargets(MoveTarget, SwarmRadius);

        _swarm[i] = swarmlet;
      }

      // The template is destroyed only when it is active in the scene hierarchy, so it does not
      // stay behind among the swarm it was copied into.
      if (Prefab.activeInHierarchy)
      {
        Destroy(Prefab);
      }
    }


    public void Disperse()
    {
      // Scatter's arguments set the jitter size and duration, so each swarmlet darts within a ±200
      // square for 0.2 of Time.deltaTime accumulation.
      _swarm.Where(x => x != null).ForEach(x => x.Scatter(200.0f, 0.2f));
    }
    
    public void Kill()
    {
      StartCoroutine(KillAllSwarmlets());
    }

    IEnumerator KillAllSwarmlets()
    {
      int count = 0;
      while (count < SwarmCount)
      {
        var go = Instantiate(DeathPrefab, _swarm[count].transform.position, Quaternion.identity);

        go.transform.parent = transform;

        Destroy(_swarm[count].gameObject);

        count++;

        // One swarmlet dies per step, with a 0.005 s wait between steps, so the swarm disappears
        // in a quick sequence rather than in a single frame.
        yield return new WaitForSeconds(0.005f);
      }
    }




    void OnDrawGizmos()
    {
      GizmoHelper.DrawCircleGizmo(transform, SwarmRadius, Color.cyan);
    }
  }
}
