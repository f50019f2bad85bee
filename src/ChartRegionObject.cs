/*
 * Shows one region on the chart with its name, its description and a fog-of-war overlay built from
 * the player region's FogBools grid. Setup stores the controller and availability, sets the texts,
 * and builds a square fog texture FogTiles texels wide. It then shows chart view with no fade.
 * ClearFog maps a player position to fog texels and clears a 3x3 block in both the texture and
 * FogBools, so the clearing survives a RedrawFog. Switch crossfades between the ChartView and
 * RegionView children. Pressed asks the controller to zoom here only when the region is available
 * and region view is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.UI.Controllers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChartRegionObject : MonoBehaviour {
    public Transform ChartView;
    public Transform RegionView;
    public TextMeshPro Text;
    public TextMeshPro DescText;
    public SpriteRenderer FogSprite;
    private Region _region;

    private float _fogScale;
    /// <summary>
    /// Side length of the square fog grid, in texels.
    /// </summary>
    private int _fogMaskSize;

    /// <summary>
    /// World width covered by the fog, e.g. radius 50 and relativeUnit 2 give 200 units.
    /// </summary>
    private float _overlaySize;
    private Texture2D _fogTexture;
    private float _relativeUnit;
    private ChartController _chartController;
    private bool regionView;
    private bool _available;

    public void Setup(Region playerRegion, RegionData region, float relativeUnit, ChartController chartController) {
        _chartController = chartController;
        _available = region.Available;
        Text.text = region.Name;
        DescText.text = region.Description;
        SetupFog(playerRegion, region, relativeUnit);
        // A zero fade time puts the object into chart view at once.
        Switch(false, 0);
    }

    private void SetupFog(Region playerRegion, RegionData region, float relativeUnit) {
        _relativeUnit = relativeUnit;

        _region = playerRegion;
        _fogMaskSize = playerRegion.FogTiles;

        _overlaySize = region.Radius * 2 * relativeUnit;
        _fogTexture = new Texture2D(_fogMaskSize, _fogMaskSize);
        RedrawFog();
    }

    public void RedrawFog() {
        var count = 0;
        // FogBools is row-major, entry i*size+j for row i and column j, the same layout ClearFog
        // writes; true is fog (white), false is clear, and cells past the end of the list stay
        // fogged.
        for (var i = 0; i < _fogMaskSize; i++) {
            for (var j = 0; j < _fogMaskSize; j++) {
                if (count < _region.FogBools.Count) {
                    _fogTexture.SetPixel(j, i, _region.FogBools[count] ? Color.white : Color.clear);
                    count++;
                }
                else
                    _fogTexture.SetPixel(j, i, Color.white);
            }
        }

        _fogTexture.Apply();
        // Point filtering keeps each fog cell hard-edged when the sprite is scaled up.
        _fogTexture.filterMode = FilterMode.Point;

        // At 1 pixel per unit the sprite is _fogMaskSize units wide, so _fogScale stretches it to
        // _overlaySize, e.g. 200 / 50 gives 4.
        FogSprite.sprite = Sprite.Create(_fogTexture, new Rect(0, 0, _fogMaskSize, _fogMaskSize),
            new Vector2(0.5f, 0.5f),
            1.0f);

        _fogScale = _overlaySize / _fogMaskSize;
        FogSprite.transform.localScale = new Vector3(_fogScale, _fogScale, 0);
        // The shader value shrinks as the grid gets finer, e.g. 3 / 50 gives 0.06.
        FogSprite.material.SetFloat("_Turbulance", 3f / _fogMaskSize);
    }

    public void ClearFog(Vector3 playerPos) {
        // Converts the position to chart units, relative to this region's local position.
        playerPos = playerPos * _relativeUnit - transform.localPosition;

        // Dividing by _fogScale gives texels, and adding half the grid puts the region centre in
        // the middle, e.g. offset (20, -8) with scale 4 and grid 50 gives (5, -2) + (25, 25) =
        // (30, 23).
        var xy = (Vector2) playerPos * (1 / _fogScale);
        
        xy += new Vector2(_fogMaskSize / 2, _fogMaskSize / 2);

        for (var i = -1; i < 2; i++) {
            for (var j = -1; j < 2; j++) {
                int x = (int) xy.x + i;
                int y = (int) xy.y + j;

                // Cells outside the grid are skipped, so near an edge only the overlapping part of
                // the 3x3 block clears.
                if (x >= 0 && x < _fogMaskSize) {
                    if (y >= 0 && y < _fogMaskSize) {
                        _fogTexture.SetPixel(x, y, Color.clear);
                        // FogBools must cover the whole grid, because the index y*size+x can reach
                        // size*size-1.
                        _region.FogBools[y * _fogMaskSize + x] = false;
                    }
                }
            }
        }

        _fogTexture.Apply();
    }

    public void Switch(bool region, float fadeTimer) {
        regionView = region;
        // Chart content targets alpha 1 in chart view and 0 in region view; region content later
        // gets the opposite value.
        var alpha = region ? 0 : 1;

        var renderers = ChartView.GetComponentsInChildren<Renderer>().ToList();

        // The renderer named Fog is split from the others so that it can fade in a separate order.
        var fogRenderer = renderers.FirstOrDefault(x => x.gameObject.name == "Fog");
        renderers.Remove(fogRenderer);

        StartCoroutine(FadeRenderers(alpha, fadeTimer, fogRenderer, renderers));
    }

    private IEnumerator FadeRenderers(float alpha, float fadeTimer, Renderer fogRenderer, List<Renderer> otherRenderers) {
        // When fading in, the fog waits until it is within 0.1 of opaque before the other chart
        // renderers start, so the fog appears first.
        if (alpha > 0) {
            if (fogRenderer.material.HasProperty("_Color")) {
                fogRenderer.material.DOFade(alpha, fadeTimer);
                while (Math.Abs(fogRenderer.material.color.a - alpha) > 0.1f) {
                    yield return null;
                }
            }
        }
        foreach (var other in otherRenderers) {
            if (other.material.HasProperty("_Color")) {
                other.material.DOFade(alpha, fadeTimer);
            }
        }
        // When fading out, the other renderers must reach near zero before the fog fades, so the
        // fog disappears last.
        if (alpha <= 0) {
            
            while (otherRenderers.Where(y => y.material.HasProperty("_Color")).Any(x => Math.Abs(x.material.color.a - alpha) > 0.1f)) {
                yield return null;
            }

            if (fogRenderer.material.HasProperty("_Color")) {
                fogRenderer.material.DOFade(alpha, fadeTimer);
            }
        }
        // Chart texts fade only after the waits above, together with the region content.
        foreach (var textMeshPro in ChartView.GetComponentsInChildren<TextMeshPro>()) {
            textMeshPro.DOFade(alpha, fadeTimer);
        }
        // The region title, description and RegionView renderers take the opposite alpha, so the
        // two views swap.
        alpha = 1 - alpha;
        Text.DOFade(alpha, fadeTimer);
        DescText.DOFade(alpha, fadeTimer);
        foreach (var regionRenderer in RegionView.GetComponentsInChildren<Renderer>()) {
            if (regionRenderer.material.HasProperty("_Color")) {
                regionRenderer.material.DOFade(alpha, fadeTimer);
            }
        }
    }

    public void Pressed() {
        // Presses do nothing unless the region is available and region view is showing.
        if (_available) {
            if (regionView) {
                _chartController.ZoomTo(transform.position);
            }
        }
    }
}
