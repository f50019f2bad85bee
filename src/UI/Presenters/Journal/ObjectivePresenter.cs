/*
 * Fills one journal objective row, using the presentation's level description as its text. For a
 * completed quest it swaps the bullet for the tick sprite; otherwise the prefab's bullet stays.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Journal
{
	public class ObjectivePresenter : Presenter, IObjectivePresenter {

		public Image Bullet;
		public HyperText Text;
		public Sprite TickSprite;
		
		public void Init(PossessionPresentation presentation)
		{
			Text.text = presentation.LevelDescriptionOnly;
			if (presentation.QuestCompleted)
			{
				Bullet.sprite = TickSprite;
			}
		}
		
		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Journal/ObjectivePresenter"; }
		}
	}
}
