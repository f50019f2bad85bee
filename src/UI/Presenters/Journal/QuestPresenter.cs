/*
 * Shows one quest in the journal with an icon, a name, a description and a container for its
 * subtasks. The header button's clicks are exposed as an observable so the owner can call Toggle.
 * The expanded state is kept in _expanded and mirrored in both the active state of the description
 * and subtask objects and the Animator's "Expanded" bool.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.Utilities;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Journal
{
	public class QuestPresenter : Presenter, IQuestPresenter
	{
		private static string ANIM_EXPANDED = "Expanded";
		public Button HeaderButton;
		public Image Icon;
		public HyperText Name;
		public HyperText Description;
		public RectTransform TaskContainer;
		public Animator Animator;

		private bool _expanded;
		
		RectTransform IQuestPresenter.SubtaskContainer
		{
			get { return TaskContainer; }
		}
		
		public void Init(PossessionPresentation quest, bool expanded)
		{
			Icon.sprite = ImageHelper.GetIcon(quest.ImageName, IconSize.Small);
			// A completed quest gets " (completed)" added to its name.
			if (quest.QuestCompleted)
				Name.text = quest.Name + " (completed)";
			else
				Name.text = quest.Name;
			Description.text = quest.Description + " " + quest.LevelDescriptionOnly + ".";
			_expanded = expanded;
			// Init only hides the objects when the quest starts collapsed. It never activates
			// them, so an expanded start relies on them being active in the prefab.
			if (!_expanded)
			{
				Description.gameObject.SetActive(false);
				TaskContainer.gameObject.SetActive(false);
			}
			Animator.SetBool(ANIM_EXPANDED, _expanded);
		}

		bool IQuestPresenter.Expanded
		{
			get { return _expanded; }
		}
		IObservable<Unit> IQuestPresenter.OnClickHeader
		{
			get { return HeaderButton.OnClickAsObservable(); }
		}
		
		/// <summary>
		/// Flips the state and sets both objects and the animator bool together, so the three
		/// always agree after a toggle.
		/// </summary>
		public void Toggle()
		{
			if (_expanded)
			{
				_expanded = false;
				Description.gameObject.SetActive(false);
				TaskContainer.gameObject.SetActive(false);
			}
			else
			{
				_expanded = true;
				Description.gameObject.SetActive(true);
				TaskContainer.gameObject.SetActive(true);
			}
			Animator.SetBool(ANIM_EXPANDED, _expanded);
		}
		
		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Journal/QuestPresenter"; }
		}
	}
}
