/*
 * Runs a collapsible header for a status quality group, switching between a preview grid when
 * collapsed and a full grid when expanded. Init stores the title and starting state and
 * deactivates the grid that does not apply. Toggle flips the state, swaps both grids' active flags
 * and updates the animator's Expanded bool. Awake caches the grids' RectTransforms for callers
 * that populate them. Header clicks are exposed as an observable, and nothing here reacts to them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class StatusQualityCategoryPresenter : Galdelio.UI.BaseClasses.Presenter, IStatusQualityCategoryPresenter
    {
        /// <summary>
        /// Must match the bool parameter name in the prefab's animator controller, or SetBool
        /// changes nothing visible.
        /// </summary>
        private static string ANIM_EXPANDED = "Expanded";
        public Button HeaderButton;
        public Candlelight.UI.HyperText Title;
        public GameObject PreviewGrid;
        private RectTransform _previewGridTrans;

        public GameObject FullGrid;
        private RectTransform _fullGridTrans;

        public Animator Animator;

        private bool _qualitiesExpanded;
        private string _groupName;

        public void Init(string title, bool expanded)
        {
            _groupName = title;
            Title.text = title;

            _qualitiesExpanded = expanded;

            // Only the unwanted grid is switched off here, so the grid meant to show relies on
            // being active in the prefab.
            if (_qualitiesExpanded) { PreviewGrid.SetActive(false); }
            else { FullGrid.SetActive(false); }

            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        RectTransform IStatusQualityCategoryPresenter.PreviewGrid { get { return _previewGridTrans; } }

        RectTransform IStatusQualityCategoryPresenter.ExpandedGrid { get { return _fullGridTrans; } }

        string IStatusQualityCategoryPresenter.Name { get {return _groupName; } }

        bool IStatusQualityCategoryPresenter.Expanded { get {return _qualitiesExpanded; } }

        /// <summary>
        /// A new observable is returned on each read. The caller subscribes to it, for example to
        /// call Toggle.
        /// </summary>
        UniRx.IObservable<Unit> IStatusQualityCategoryPresenter.OnClickHeader { get { return HeaderButton.OnClickAsObservable(); } }

        public void Toggle()
        {
            if (_qualitiesExpanded)
            {
                _qualitiesExpanded = false;
                PreviewGrid.SetActive(true);
                FullGrid.SetActive(false);
            }
            else
            {
                _qualitiesExpanded = true;
                PreviewGrid.SetActive(false);
                FullGrid.SetActive(true);

            }

            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        /// <summary>
        /// Until Awake runs, which happens only once the object is active, PreviewGrid and
        /// ExpandedGrid return null.
        /// </summary>
        private void Awake()
        {
            _previewGridTrans = PreviewGrid.GetComponent<RectTransform>();
            _fullGridTrans = FullGrid.GetComponent<RectTransform>();
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/StatusQualityCategory"; } }
    }
}
