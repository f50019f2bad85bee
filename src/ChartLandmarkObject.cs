/*
 * Shows one landmark on the chart. SetupSceneObject stores the landmark, camera and controller,
 * and picks the visible children. A found landmark gets only its scouted marker. Otherwise the
 * children match the landmark type, including a major or minor label. It then syncs the discovered
 * state. Update reads the camera's zoomI, so SetupSceneObject must run first. A click picked by
 * ChartCamera reaches Pressed, which forwards this object to the controller.
 */
using System;
using DG.Tweening;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.UI.Controllers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChartLandmarkObject : MonoBehaviour {
    public TextMeshPro MajorLabelMesh;
    public TextMeshPro MinorLabelMesh;

    public GameObject DiscoveredRoot;

    public GameObject ScoutedRoot;

    public GameObject LabelObject;

    public GameObject DockObject;

    public GameObject DiscoveryObject;
    public GameObject SpectacleObject;

    public GameObject Tooltip;

    public float LabelFadeOutPoint = 2;
    public string InstanceId;
    private ChartCamera _chartCamera;

    private ChartController _chartController;

    private Landmark _landmark;
    
    /// <summary>
    /// Starts true to match a label that is visible when created, so no fade runs until the state
    /// actually changes.
    /// </summary>
    private bool _fadedIn = true;

    public void SetupSceneObject(Landmark landmark, LandmarkData landmarkData, ChartCamera chartCamera,
        ChartController chartController, bool markAsFound) {
        name = landmarkData.Name;
        _landmark = landmark;
        InstanceId = landmarkData.ID;
        _chartController = chartController;
        _chartCamera = chartCamera;
        // A found landmark hides its label and shows the scouted marker; the type-specific
        // children keep their prefab state.
        if (markAsFound) {
            LabelObject.SetActive(false);
            ScoutedRoot.SetActive(true);
        }
        else {
            LabelObject.SetActive(landmarkData.Type == LandmarkType.Label);
            DockObject.SetActive(landmarkData.Type == LandmarkType.Port);
            DiscoveryObject.SetActive(landmarkData.Type == LandmarkType.Discovery);
            SpectacleObject.SetActive(landmarkData.Type == LandmarkType.Spectacle);

            if (landmarkData.Type == LandmarkType.Label) {
                MajorLabelMesh.gameObject.SetActive(landmarkData.LabelType == LabelBehavior.LabelType.Major);
                MinorLabelMesh.gameObject.SetActive(landmarkData.LabelType == LabelBehavior.LabelType.Minor);
                // Both meshes get the same text, and only the one matching the label type is
                // active.
                MajorLabelMesh.text = MinorLabelMesh.text = landmarkData.Label;
            }
        }

        Tooltip.SetActive(false);

        // Runs last so that a discovered landmark hides the scouted marker shown above.
        UpdateDiscoveryStatus();
    }

    /// <summary>
    ///     Allow presets to change status of discovery
    /// </summary>
    public void UpdateDiscoveryStatus() {
        DiscoveredRoot.SetActive(_landmark.IsDiscovered);
        if (_landmark.IsDiscovered) {
            ScoutedRoot.SetActive(false);
        }
    }

    public void Update() {
        // Scaling only applies below a fraction of MaxZoom, e.g. 10 times 0.2 gives zoomI under 2;
        // above that the last scale stays.
        if (_chartCamera.zoomI < ChartCamera.MaxZoom * _chartCamera.LandmarkScalingThreshold) {
            // Scaling by zoomI cancels the growth of the orthographic size, so the marker keeps
            // about the same size on screen.
            var scale = _chartCamera.zoomI;
            transform.localScale = new Vector3(scale, scale, scale);
            // The minor label should be visible while the scale is under LabelFadeOutPoint and
            // hidden at or above it.
            var fadeIn = scale < LabelFadeOutPoint;
            // A tween starts only on a transition, and it fades the alpha to 1 or 0 over one
            // second while keeping the label's RGB.
            if (fadeIn != _fadedIn) {
                var alphaColor = fadeIn ? new Color(MinorLabelMesh.color.r, MinorLabelMesh.color.g, MinorLabelMesh.color.b, 1) : new Color(MinorLabelMesh.color.r, MinorLabelMesh.color.g, MinorLabelMesh.color.b, 0);

                DOTween.To(() => MinorLabelMesh.color,
                    x => MinorLabelMesh.color = x,
                    alphaColor, 1);
            }
            _fadedIn = fadeIn;
        }
    }
    
    public void Unpressed() {

    }

    public void Pressed() {
        _chartController.ObjectPressed(this);
    }
}
