/*
 * Fakes depth for a background layer. While playing, each LateUpdate places the layer at its
 * starting position plus Depth times the player's offset from that position. Setup shrinks the
 * layer to 1 - Depth and enlarges its children by the inverse so they keep their size.
 * EstablishPosition or InitPosition must run first, since nothing moves until Setup has set
 * hasSetup. The static SetActive reapplies Setup to every layer in the scene.
 */
using UnityEngine;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Zenject;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;

public class ParallaxLayer : MonoBehaviour
{
    public float Depth = .1f;
	public string SortingLayer = string.Empty;
	public int SortingLayerIndex = -1;

	public Color FogColor;

    [Inject] ILocomotiveService _player;
    [Inject] IPreferencesService _preferences;
    [Inject] IGameState _gameState;

    Vector3 _initalPosition;

	int _lastChildCount;
	bool _paralaxActive;
	float _childScaleUp = 1f;

	public bool hasSetup;

	public void InitPosition(){
		EstablishPosition (transform.position);
	
	}

	public void EstablishPosition(Vector3 pos){
		// Only x and y are taken from the given point, and the layer keeps its own z.
		_initalPosition = new Vector3 (pos.x, pos.y, transform.position.z);
		Setup (_preferences.ParallaxEnabled);
	}

	void Setup(bool active){
		_paralaxActive = active;
		if (!Application.isPlaying)
			return;

		var scale = 1.0f - Depth;

		if (!active)
			transform.localScale = Vector3.one;
		else
			transform.localScale = new Vector3 (scale, scale, scale);
		

		// Depth 0.1 gives a layer scale of 0.9 and a child scale of 1/0.9 ≈ 1.11, so child sprites
		// keep their on-screen size.
		var scaleUp = 1f / scale;

		// With parallax off the layer goes back to scale 1 and children to their own size.
		if (!active)
			scaleUp = 1;
		// Children are scaled by the change from the last call's factor, so calling Setup again
		// leaves them at the same size.
		var change = scaleUp / _childScaleUp;
		_childScaleUp = scaleUp;
		for (int i = 0; i < transform.childCount; i++) {
			var localScale = transform.GetChild (i).localScale;
			localScale.Scale (new Vector3 (change, change, change));

			transform.GetChild (i).localScale = localScale;
		}

		hasSetup = true;
	}

	public static void SetActive(bool active){
		var layers = FindObjectsOfType<ParallaxLayer> ();

		foreach (var layer in layers)
			layer.Setup (active);
	}

	public static bool GetActive(){
		return true;
	}

	void LateUpdate()
	{
        if (_gameState.ReturningToTitleScreen.Value)
            return;

        if (hasSetup)
        {
            if (!Application.isPlaying)
            {
                // When not playing, child sprites get the layer's sorting layer name again
                // whenever the total number of descendants changes.
                int childCount = ChildCount(this.transform);
                if (_lastChildCount != childCount)
                {
                    var spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
                    
                    foreach (var spriteRenderer in spriteRenderers)
                    {
                        spriteRenderer.sortingLayerName = SortingLayer;
                    }
                }

                _lastChildCount = childCount;
                return;
            }

			//layers don't move after being placed if parallax is off.
			if (_paralaxActive)
			{
                // For example, Depth 0.1 with a start x of 0 and a player x of 100 gives a layer x
                // of 10.
                transform.position = (_player.PlayerTransform.position - _initalPosition) * Depth + _initalPosition;
			}
			else
			{
				transform.position = _initalPosition;
			}
        }
    }

	/// <summary>
	/// Counts all descendants recursively, so two children with three each gives 8.
	/// </summary>
	int ChildCount(Transform trans){
		int count = trans.childCount;

		for (int i = 0; i < trans.childCount; i++) {
			count += ChildCount (trans.GetChild (i));
		}


		return count;
	}	
}
