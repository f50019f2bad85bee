/*
 * Drives the chart window: it exposes the player marker, buttons and scene root through
 * IChartPresenter, adds click sounds in Awake, and on Show connects the zoom buttons to the
 * ChartCamera component on the ChartCamera object. SetPlayerPosition places and turns the marker
 * and scales it with the camera's zoom. The circle and line helpers build Vectrosity lines on the
 * "Chart" layer and draw them in 3D.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using Vectrosity;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Chart
{
    public class ChartPresenter : Presenter, IChartPresenter
    {
        public int CircleSegments = 60;
        public float LineWidth = 5f;
        private float relativeUnit;

        public Transform SceneRoot;
        public Transform Character;

        public Camera ChartCamera;
        public Texture LineTexture;
        public Texture DottedLineTexture;
        public Color LineColor;


        public Button ZoomOutButton;
        public Button ZoomInButton;
        public Button CloseButton;

        [Header("Audio")]

        public AudioClip Zoom;
        public AudioClip Close;

        #region IChartPresenter
        Transform IChartPresenter.Character
        {
            get
            {
                return Character;
            }
        }
        Button IChartPresenter.ZoomOutButton
        {
            get
            {
                return ZoomOutButton;
            }
        }

        Button IChartPresenter.ZoomInButton
        {
            get
            {
                return ZoomInButton;
            }
        }

        Button IChartPresenter.CloseButton
        {
            get
            {
                return CloseButton;
            }
        }

        public Transform GetSceneRoot()
        {
            return SceneRoot;
        }
        #endregion

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Chart/ChartWindow";
            }
        }

        void Awake()
        {
            // These sound listeners are added once in Awake. The zoom behaviour itself is attached
            // separately in Show through SetOnClick.
            ZoomOutButton.onClick.AddListener(delegate {
                SfxService.Play(Zoom, false);
            });

            ZoomInButton.onClick.AddListener(delegate {
                SfxService.Play(Zoom, false);
            });

            CloseButton.onClick.AddListener(delegate {
                SfxService.Play(SfxService.SFXList.ChartClose, false);
            });
        }

        public void SetPlayerPosition(Vector2 pos, float angle)
        {
            Character.transform.localPosition = pos;
            Character.transform.localEulerAngles = new Vector3(0f, 0f, angle);
            var camera = GetCamera();
            // global:: is needed because the Camera field named ChartCamera hides the type name.
            // The marker scales with zoomI only while zoomI is below MaxZoom times
            // LandmarkScalingThreshold. For example, with MaxZoom 4 and a threshold of 0.5, a
            // zoomI of 1.5 gives a scale of 1.5, while a zoomI of 3 keeps the last scale set.
            if (camera.zoomI < (global::ChartCamera.MaxZoom * camera.LandmarkScalingThreshold))
            {
                var scale = camera.zoomI;
                Character.transform.localScale = new Vector3(scale, scale, scale);
            }
        }

        public void Show()
        {
            // GetCamera runs GetComponent on each call, so each button is connected to the
            // component present when Show runs.
            ZoomOutButton.SetOnClick(GetCamera().ZoomOutButton);
            ZoomInButton.SetOnClick(GetCamera().ZoomInButton);
            gameObject.SetActive(true);
            // Moves the marker to the end of its parent's child list.
            Character.SetAsLastSibling();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #region CircleMaker
        public VectorLine CreateCircle(bool isOuter)
        {
            // The capacity only reserves room for CircleSegments points, so the returned line
            // starts with no points.
            List<Vector3> list = new List<Vector3>(CircleSegments);
            var line = new VectorLine("Circle", list, isOuter ? LineTexture : DottedLineTexture, LineWidth, LineType.Continuous, Joins.Weld);
            // The dotted inner circle repeats its texture twice as often as the solid outer one.
            line.textureScale = isOuter ? 1f : 2f;
            line.color = LineColor;
            line.layer = LayerMask.NameToLayer("Chart");
            // SetCamera3D is static, and CreateLine does not call it, so CreateLine draws with
            // whichever camera was last set here.
            VectorLine.SetCamera3D(ChartCamera);
            line.Draw3D();
            return line;
        }

        public VectorLine CreateLine(Vector3 start, Vector3 end)
        {
            List<Vector3> list = new List<Vector3>(2);
            list.Add(start);
            list.Add(end);
            var line = new VectorLine("Connection", list, LineTexture, LineWidth);
            line.layer = LayerMask.NameToLayer("Chart");
            line.Draw3D();
            return line;
        }

        public ChartCamera GetCamera()
        {
            return ChartCamera.GetComponent<ChartCamera>();
        }
        #endregion
    }
}
