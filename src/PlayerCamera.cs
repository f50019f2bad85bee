/*
 * Follows a target with an orthographic camera in LateUpdate: it lerps toward the target, adds a
 * shake offset, and widens the zoom while the player's momentum is Fast. Zoom changes run as
 * coroutines that ease both orthographic size and skybox scale over ZoomSpeed seconds. _zoomedOut
 * records the direction of the latest change, so LateUpdate starts each change only once.
 * ShakeCamera runs a coroutine through UniRx that randomises _cameraShakeOffset each frame for the
 * duration, then zeroes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using UniRx;
using UnityEngine;
using Zenject;
using Time = UnityEngine.Time;

public class PlayerCamera : MonoBehaviour {
    
 
    public float ZoomSpeed = 1.0f;
    public float LerpSpeed = 3.0f;
    public float PunchoutIncrease = 0.2f;
    public Transform Skybox;
    public Transform target;

    private Camera camera;
    private float zoomMin;
    private float zoom;
    public bool PunchOut = false;
    private bool _zoomedOut = false;
    [Inject] private ILocomotiveService _playerController;

    private Transform _trans;
    private Vector3 _cameraShakeOffset;

    private void Awake()
    {
        _trans = GetComponent<Transform>();
    }

    // Use this for initialization
    void Start () {
        camera = GetComponent<Camera>();
        // Half the screen height in integer division, so one world unit spans one pixel, e.g. 1080
        // px gives 540.
        zoomMin = Screen.height / 2;
        zoom = zoomMin;
        camera.orthographicSize = zoom;
    }

	// Update is called once per frame
	void LateUpdate ()
	{
	    var tpos = target.position;
	    // Keeps the camera's z at -10 whatever the target's depth.
	    tpos.z = -10;
        // Moves a fraction deltaTime*LerpSpeed of the remaining distance, e.g. 0.016 s * 3 =
        // 0.048. The clamp to 1 makes a long frame snap to the target rather than overshoot.
        var t = Time.deltaTime * LerpSpeed;
        t = Mathf.Clamp(t, 0.0f, 1.0f);
        // The shake offset is added after the lerp, so the next frame's lerp starts from the
        // shaken position.
        tpos = Vector3.Lerp(transform.position, tpos, t) + _cameraShakeOffset;
        if (_playerController.PlayerMomentum == PlayerMomentum.Fast
	        && _zoomedOut == false)
        {
	        // Punch-out size is zoomMin*(1+PunchoutIncrease), e.g. 540 with 0.2 gives 648.
	        StartCoroutine(ChangeZoom(zoomMin + zoomMin * PunchoutIncrease, true));
        }

        if (_playerController.PlayerMomentum != PlayerMomentum.Fast
	        && _zoomedOut)
        {
	        StartCoroutine(ChangeZoom(zoomMin, false));
        }
        _trans.position = tpos;
	    // Rotation is forced to identity every frame.
	    _trans.rotation = Quaternion.identity;
	    // zoom is written to the camera every frame, so ChangeZoom only needs to update the field.
	    camera.orthographicSize = zoom;
    }

   IEnumerator ChangeZoom(float targetZoom, bool zoomingOut)
    {
        var curTime = 0.0f;
        var startZoom = zoom;
        // Eases from the current size and scale, so a reversed zoom continues from where the
        // interrupted one stopped.
        Vector3 skyboxZoom = Skybox.localScale;
        Vector3 skyboxDefault = new Vector3(1, 1, 1);
        // The flag flips as the zoom starts, so LateUpdate starts no other until the momentum
        // changes, and a zoom the other way ends this one.
        _zoomedOut = zoomingOut;
        // Mathf.Lerp clamps t to 1, so the step that passes ZoomSpeed lands exactly on targetZoom.
        while (curTime < ZoomSpeed && _zoomedOut == zoomingOut)
        {
            curTime += Time.deltaTime;
            zoom = Mathf.Lerp(startZoom, targetZoom, curTime/ZoomSpeed);
            if(zoomingOut)
                Skybox.localScale = Vector3.Lerp(skyboxZoom, skyboxDefault + (skyboxDefault * PunchoutIncrease), curTime / ZoomSpeed);
            else
                Skybox.localScale = Vector3.Lerp(skyboxZoom, skyboxDefault, curTime / ZoomSpeed);
            yield return null;
        }
    }

    public void ShakeCamera(float strength, float duration)
    {
        // Subscribe starts the coroutine. Overlapping shakes each write the offset, and the first
        // one to finish zeroes it.
        Observable.FromCoroutine(() => ProcessCameraShake(strength, duration)).Subscribe();
    }

    private IEnumerator ProcessCameraShake(float strength, float duration )
    {
        float curTime = 0f;
        while (curTime < duration)
        {
            curTime += Time.deltaTime;

            // Random in x and y within ±strength, freshly drawn each frame, with z left at 0.
            _cameraShakeOffset = new Vector3(UnityEngine.Random.Range(-strength, strength), UnityEngine.Random.Range(-strength, strength));
            yield return null;
        }

        _cameraShakeOffset = Vector3.zero;
    }
}
