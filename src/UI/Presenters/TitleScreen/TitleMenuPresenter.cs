/*
 * Main title screen view. It exposes its button container, shows the game version after a fixed
 * label, and slides a highlight marker to whichever button rect it is given. Dispose and
 * DestroyMenuScreen both destroy the view.
 */
using Candlelight.UI;
using DG.Tweening;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
	public class TitleMenuPresenter : Presenter, ITitleMenuPresenter
	{
		public GameObject ButtonContainerObject;

		public HyperText VersionText;

		public RectTransform HighlightIndicator;

		GameObject ITitleMenuPresenter.ButtonContainerObject
		{
			get
			{
				return ButtonContainerObject;
			}
		}

		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/TitleScreen/Title Screen";
			}
		}

		public void MoveHighlighter(RectTransform target)
		{
			// Aims at the target's world y plus half its height: a button at y 300 with
			// sizeDelta.y 40 puts the marker at 320.
			float y = target.position.y + target.sizeDelta.y / 2f;
			// DOTween moves only the y, over 0.25 seconds with sine easing; the snapping flag
			// rounds positions to whole units.
			HighlightIndicator.DOMoveY(y, 0.25f, true).SetEase(Ease.InOutSine);
		}

		public void Initialise(string gameVersion)
		{
			VersionText.text = "Sunless Skies v" + gameVersion;
		}

		public override void Dispose()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}

		public void DestroyMenuScreen()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
