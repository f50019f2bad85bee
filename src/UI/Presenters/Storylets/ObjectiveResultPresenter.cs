/*
 * Draws one quest objective line with a bullet sprite. An objective whose level after the event is
 * 0 is shown in italics with a cross. A completed quest gets a tick.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData.ResultMessages;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{
	public class ObjectiveResultPresenter : Presenter , IObjectiveResultPresenter
	{
        public Image Bullet;
        public HyperText Text;

        public Sprite TickSprite, CrossSprite;

        public void Init(QResultPresentation presentation)
        {
            // LevelAfter 0 is treated as the objective being removed or failed, whatever
            // LevelBefore was.
            if (presentation.LevelAfter == 0)
            {
                Text.text = "<i>" + presentation.Message + "</i>";
                Bullet.sprite = CrossSprite;
            }
            else
            {
                Text.text = presentation.Message;
                // If the level is non-zero and the quest is not completed, the bullet keeps the
                // prefab's sprite.
                if (presentation.QuestCompleted)
                {
                    Bullet.sprite = TickSprite;
                }
            }
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/ObjectiveResultPresenter"; }
        }
	}
}
