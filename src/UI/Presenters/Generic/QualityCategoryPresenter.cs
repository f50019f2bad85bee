/*
 * Runs a collapsible category header over two grids: a preview grid shown while collapsed and a
 * full grid shown while expanded. Init sets the title and the starting state, and Toggle flips
 * that state, swaps which grid is active and keeps the animator's Expanded bool in step. Awake
 * caches both grids' RectTransforms, which the interface hands to callers that fill them. Header
 * clicks are only exposed as an observable, so the caller decides when Toggle runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
    public class QualityCategoryPresenter : Galdelio.UI.BaseClasses.Presenter, IQualityCategoryPresenter
    {
        /// <summary>
        /// Name of the animator bool parameter, which has to match the parameter in the prefab's
        /// animator controller for SetBool to have any effect.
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

            // Init only deactivates the grid that should be hidden and never activates the other
            // one, so the visible grid keeps whatever active state the prefab gave it.
            if (_qualitiesExpanded) { PreviewGrid.SetActive(false); }
            else { FullGrid.SetActive(false); }

            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        RectTransform IQualityCategoryPresenter.PreviewGrid { get { return _previewGridTrans; } }

        RectTransform IQualityCategoryPresenter.ExpandedGrid { get { return _fullGridTrans; } }

        string IQualityCategoryPresenter.Name { get {return _groupName; } }

        bool IQualityCategoryPresenter.Expanded { get {return _qualitiesExpanded; } }

        /// <summary>
        /// Each read returns a new click observable from the header button. Nothing here subscribes
        /// Toggle to it.
        /// </summary>
        UniRx.IObservable<Unit> IQualityCategoryPresenter.OnClickHeader { get { return HeaderButton.OnClickAsObservable(); } }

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
        /// Awake has not run while the object is inactive, and until it does both grid properties
        /// return null.
        /// </summary>
        private void Awake()
        {
            _previewGridTrans = PreviewGrid.GetComponent<RectTransform>();
            _fullGridTrans = FullGrid.GetComponent<RectTransform>();
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/QualityCategory"; } }
    }
}
