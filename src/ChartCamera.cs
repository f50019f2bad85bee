/*
 * Renders the chart through an orthographic camera into a screen-sized texture shown on a
 * RawImage, and turns mouse input into panning, clicking and zooming. Each frame, Update pans by
 * left-button drags scaled by the current zoom. A release without a drag raycasts into the chart
 * and calls Pressed on a hit landmark or region. Scroll and button input accumulate in ZoomInput,
 * which is clamped to MinZoom..MaxZoom. Reaching MaxZoom switches the controller into region mode.
 * zoomI eases toward the target and sets the orthographic size, and landmarks read zoomI for their
 * own scaling.
 */
using DG.Tweening;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.UI.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class ChartCamera : MonoBehaviour {
    private Camera _camera;

    /// <summary>
    /// Half the screen height in pixels, used as the orthographic size at zoom 1, so one world unit
    /// spans about one screen pixel.
    /// </summary>
    private float _zoomBase;

    /// <summary>
    /// Current eased zoom factor; it multiplies both the pan distance and the orthographic size.
    /// </summary>
    public float zoomI;

    /// <summary>
    /// Requested zoom; the buttons and the scroll wheel add to it, and Update clamps it every
    /// frame.
    /// </summary>
    public float ZoomInput;
    private float _zoomTargetI;
    public float ZoomSpeed = 1;
    public float LandmarkScalingThreshold = 0.2f;
    public float LerpSpeed = 3;

    public static float MinZoom = 1;
    public static float MaxZoom = 10;
    public static float ButtonZoom = 1;
    public ChartController Controller;

    private Transform _trans;

    private Vector3 dragPos;

    public RawImage TargetRawImage;

    [Inject]
    private IUnityTime unityTime;

    private void Awake() {
        _trans = GetComponent<Transform>();
    }

    private Tween cameraTween;

    private void Start() {
        cameraTween = transform.DOMove(transform.position, 0f);
        _camera = GetComponent<Camera>();
        // The texture matches the screen size at Start with a 24-bit depth buffer; it is not
        // resized afterwards.
        _camera.targetTexture = new RenderTexture(Screen.width, Screen.height, 24);
        TargetRawImage.texture = _camera.targetTexture;
        // Integer division, so an odd height rounds down, e.g. 1081 gives 540.
        _zoomBase = Screen.height / 2;
        zoomI = 1;
        _zoomTargetI = 1;
        ZoomInput = 1;
        _camera.orthographicSize = _zoomBase;
    }

    private void OnDestroy() {
        // The render texture made in Start goes with the camera.
        if (_camera != null) {
            Destroy(_camera.targetTexture);
        }
    }

    public void TweenTo(Vector3 position) {
        // Keeping the current z means only x and y move over the half-second tween, so the camera
        // stays at its depth.
        position.z = transform.position.z;
        cameraTween = transform.DOMove(position, 0.5f);
    }

    private float returnValue;

    private bool regionMode;

    public void ZoomOutButton() {
        // A larger ZoomInput means a larger orthographic size, so adding zooms out.
        ZoomInput += ButtonZoom;
    }

    public void ZoomInButton() {
        ZoomInput -= ButtonZoom;
    }

    private bool dragging;
    private void Update() {
        // Pointer handling is skipped while a UI element holds selection, so clicks on UI do not
        // pan or pick the chart.
        if (EventSystem.current.currentSelectedGameObject == null) {
            if (Input.GetMouseButtonDown(0)) {
                dragPos = Input.mousePosition;
            }
            else if (Input.GetMouseButton(0)) {
                // Previous minus current position moves the camera opposite the cursor, so the
                // chart follows it; times zoomI keeps that match, e.g. at zoom 2 a 10 pixel drag
                // moves 20 units, which is 10 pixels on screen.
                var diff = dragPos - Input.mousePosition;
                // Movement over 0.1 pixels marks the press as a drag, so its release is not
                // treated as a click.
                if (diff.magnitude > 0.1f) {
                    dragging = true;
                }
                transform.position += diff * zoomI;
                dragPos = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0)) {
                // A release after a drag only ends the drag and never picks an object.
                if (dragging) {
                    dragging = false;
                }
                else {
                    var ray = _camera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit)) {
                        // A landmark on the hit transform takes precedence; a region is checked
                        // only when no landmark is found.
                        var landmark = hit.transform.GetComponent<ChartLandmarkObject>();
                        if (landmark != null) {
                            landmark.Pressed();
                        }
                        else {
                            var region = hit.transform.GetComponent<ChartRegionObject>();
                            if (region != null) {
                                region.Pressed();
                            }
                        }
                    }
                }
            }
        }

        // Scrolling up gives a positive y, which lowers ZoomInput and zooms in.
        ZoomInput -= Input.mouseScrollDelta.y * ZoomSpeed;

        ZoomInput = Mathf.Clamp(ZoomInput, MinZoom, MaxZoom);

        _zoomTargetI = ZoomInput;

        var regionView = false;

        // Region view holds only at exact MaxZoom, which the clamp above reaches whenever input
        // overshoots it.
        if (ZoomInput == MaxZoom) {
            regionView = true;
            _zoomTargetI = MaxZoom;
        }

        // The controller is told only on a change of mode, not every frame.
        if (regionView != regionMode) {
            regionMode = regionView;
            Controller.ChartRegionSwitch(regionMode);
        }

        // The lerp fraction depends on frame time, e.g. at 60 fps with LerpSpeed 3 each frame
        // closes 5% of the remaining gap.
        zoomI = Mathf.Lerp(zoomI, _zoomTargetI, unityTime.DeltaTime()*LerpSpeed);

        // Rotation is reset every frame, so the chart view always stays upright.
        _trans.rotation = Quaternion.identity;

        _camera.orthographicSize = zoomI * _zoomBase;
    }
}
