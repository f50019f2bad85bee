/*
 * Bends a strip mesh like a swimming tail. In play mode it builds one hidden transform per vertex
 * pair, chains them with a sine sway, and writes their left and right edges back into the mesh
 * each frame. In edit mode it instead lays the vertices out as a straight strip, with links Length
 * apart and edges Width to each side, so the shape can be previewed. Start must run before Update
 * in play mode, because IncrementMesh reads _children.
 */
using ModestTree;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Art.Animations
{
  [ExecuteInEditMode]
  public class MeshFollower : MonoBehaviour
  {
    Transform[] _children;
    Transform _root;

    public float Length;
    public float Width;
    public float Amplitude = 8f;
    public float WaveLength = .5f;
    public float Frequency = 1.5f;
    public float followSpeed;

    float sineWaveTimer;

    public MeshFilter Mesh;

    public bool PinEnd;

    const int VERTEX_WIDTH = 2;

    float _randomOffset;

    void Start()
    {
      if (!Application.isPlaying) return;

      _root = GetComponent<Transform>();

      // Vertices are taken in pairs across the strip's width, so an 8-vertex mesh gives 4 links.
      // The links start spaced Length apart, straight below this object.
      _children  = new Transform[Mesh.sharedMesh.vertexCount / VERTEX_WIDTH];

      for (int i = 0; i < Mesh.sharedMesh.vertexCount / VERTEX_WIDTH; i++)
      {
        _children[i] = new GameObject(gameObject.name + "_child-" + i).transform;

        _children[i].SetParent(Mesh.transform);

        _children[i].position = _root.position - new Vector3(0, Length)*i;
      }

      _randomOffset = UnityEngine.Random.Range(1,10);
    }


    void Update()
    {
      if (Application.isPlaying)
      {
        IncrementMesh();
      }
      else
      {
        EditorMeshUpdate();
      }
    }

    void EditorMeshUpdate()
    {
      var mesh = Mesh.sharedMesh;
      var rootTrans = transform;
      var verts = new List<Vector3>();

      for (int i = 0; i < Mesh.sharedMesh.vertexCount / VERTEX_WIDTH; i++)
      {
        verts.Add(Mesh.transform.InverseTransformPoint(rootTrans.position - new Vector3(0, Length) * i + new Vector3(Width,0)));
        verts.Add(Mesh.transform.InverseTransformPoint(rootTrans.position - new Vector3(0, Length) * i + new Vector3(-Width,0)));
      }

      // The list is built from the root outward and then reversed as a whole, so the mesh's first
      // vertices belong to the far end; MoveMesh writes the same order.
      mesh.vertices = verts.Reversed().ToArray();
      mesh.RecalculateNormals();
    }


    void IncrementMesh()
    {
      sineWaveTimer += Time.deltaTime * Frequency;
      while (sineWaveTimer > Mathf.PI * 2.0f)
      {
        sineWaveTimer -= Mathf.PI * 2.0f;
      }

      for (int i = 0; i < _children.Length; i++)
      {
        var child = _children[i];
        var pull = 0.0f;
        
        if(PinEnd)
        {
          // With PinEnd the sway rises from zero at the root to its full size in the middle and
          // falls again toward the tip; for 4 links pull is 0, 0.71, 1, 0.71. Without PinEnd it
          // grows linearly: 0, 0.25, 0.5, 0.75.
          pull = Mathf.Sin(i/(float)_children.Length*Mathf.PI);
        }
        else
        {
          pull = i/(float)_children.Length;
        }

        var sineWave = Mathf.Sin(sineWaveTimer - i * WaveLength) * Amplitude * pull;
        
        var root = i == 0 ? _root : _children[i - 1];

        child.eulerAngles = Vector3.Lerp(root.eulerAngles, root.eulerAngles + new Vector3(0, 0, sineWave), _randomOffset + Time.deltaTime * followSpeed);

        Vector3 pos = new Vector3();

        if (i < 2)
        {
          // The first two links aim one unit below their parent instead of Length below, before
          // the clamp to Length is applied.
          pos = Vector3.Lerp(child.position, (root.position - root.up + root.right * sineWave), _randomOffset + Time.deltaTime * followSpeed);
        }
        else
        {
          pos = Vector3.Lerp(child.position, (root.position - root.up * Length + root.right * sineWave), _randomOffset + Time.deltaTime * followSpeed);
        }

        var diff = pos - root.position;
        child.position = root.position + Vector3.ClampMagnitude(diff, Length);
      }

      MoveMesh();
    }


    void MoveMesh()
    {
      // Reading Mesh.mesh gives this renderer its own mesh instance to deform, while the edit-mode
      // layout writes to sharedMesh.
      var mesh = Mesh.mesh;
      var newPositions = new List<Vector3>();

      foreach (var child in _children)
      {
        newPositions.Add(Mesh.transform.InverseTransformPoint(child.position + child.right * Width));
        newPositions.Add(Mesh.transform.InverseTransformPoint(child.position + child.right * -Width));
      }

      mesh.vertices = newPositions.Reversed().ToArray();
      mesh.RecalculateNormals();
    }


    void OnDrawGizmos()
    {
    }
  }
}
