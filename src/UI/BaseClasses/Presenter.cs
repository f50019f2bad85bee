/*
 * Base for UI presenters: it injects tooltip and sound services, exposes its RectTransform and
 * GameObject, and makes each subclass name its prefab's resource path, which PresenterFactory
 * reads. OnDestroy disposes the enter and exit subscriptions.
 */
using System;
using Galdelio.Assets.Code.Galdelio.Audio.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.FormatHelpers;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.BaseClasses
{
    public abstract class Presenter : MonoBehaviour, IPresenter
    {
        [Inject] protected ITooltip Tooltip;
        [Inject] protected ITooltipHelper TooltipHelper;
        [Inject] protected ISFXService SfxService;
        
        /// <summary>
        /// Looks the component up on every access rather than caching it.
        /// </summary>
        public RectTransform Trans { get { return GetComponent<RectTransform>(); } }
        public GameObject GameObj { get { return gameObject; } }

        private IDisposable _enter;
        private IDisposable _exit;

        public virtual void Dispose ()
        {
            if (_exit != null)
                _exit.Dispose();
            if (_enter != null)
                _enter.Dispose();
        }

        public void OnDestroy ()
        {
            Dispose ();
        }

        public void SetActive (bool active)
        {
            gameObject.SetActive (active);
        }
        
        public virtual void Destroy()
        {
            try
            {
                // Unity's equality reports a destroyed object as equal to null, so a repeat call
                // skips Destroy; a MissingReferenceException is logged as a warning instead of
                // propagating.
                if (!this.Equals(null))
                {
                    Destroy(gameObject);
                }
            }
            catch (MissingReferenceException reference)
            {
                Debug.LogWarning(reference.Message);
            }
        }

        public abstract string PrefabPath { get; }
    }
}
