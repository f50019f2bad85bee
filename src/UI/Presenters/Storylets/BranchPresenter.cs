using Candlelight.UI;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.ResultMessages;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Storylets
{

	/// <summary>
	/// Shows one storylet branch that the player can choose. Initialize fills the text and wires
	/// the click. It uses the injected factories to create a challenge presenter when the branch
	/// has exactly one challenge, and one requirement presenter for each quality requirement.
	/// Disabled mirrors the branch's locked state onto the button. ShowChallengeResult is a
	/// coroutine that plays the animation trigger and sound for the first difficulty result, waits
	/// a second, then invokes the callback.
	/// </summary>
	public class BranchPresenter : Presenter, IBranchPresenter
	{
		private const string SUCCESS_TRIGGER = "ChallengeSuccess";
		private const string COMPROMISED_TRIGGER = "ChallengeCompromised";
		private const string FAIL_TRIGGER = "ChallengeFail";

		[ReadOnly]
		public int BranchId;

		[Inject]
		private IPresenterFactory<IChallengePresenter> _challengeFactory;

		[Inject]
		private IPresenterFactory<IRequirementPresenter> _requirementFactory;

		public IChallengePresenter ChallengePresenter;

		public List<IRequirementPresenter> RequirementPresenters;

		/// <summary>
		/// Backing field for Disabled, always set together with the button's interactability.
		/// </summary>
		private bool _disabled;
		
		public Button Button;
		public GameObject ChallengeContainer;
		public Transform RequirementContainer;
		public HyperText Name;
		public HyperText Description;
		public Animator Animator;
		public AudioClip ClickSFX;

		public bool Disabled
		{
			get { return _disabled; }
			set
			{
				Button.interactable = !value;
				_disabled = value;
			}
		}

		public void Initialize(BranchPresentation theBranch, Action onClick)
		{
			BranchId = theBranch.Id;
			Name.text = theBranch.Name;
			Description.text = theBranch.Description;

			Button.SetOnClick(onClick);

			// A branch with no challenges or with several gets no challenge presenter, and the
			// container is left untouched.
			if (theBranch.Challenges.Count == 1)
			{
				ChallengeContainer.SetActive(true);
				ChallengePresenter = _challengeFactory.Create(ChallengeContainer.transform, string.Empty);
				ChallengePresenter.Initialize(theBranch.Challenges.First());
			}

			// The list is rebuilt from scratch on each call, with one entry per quality
			// requirement in order.
			RequirementPresenters = new List<IRequirementPresenter>();
			foreach (var qualityRequirement in theBranch.QualityRequirements)
			{
				var requirement = _requirementFactory.Create(RequirementContainer, string.Empty);
				requirement.Initialize(qualityRequirement);
				RequirementPresenters.Add(requirement);
			}

			// Locked branches start with a non-interactable button.
			Disabled = theBranch.IsLocked;

			// The click sound is a separate listener added alongside the onClick action wired
			// above.
			Button.onClick.AddListener(() => { SfxService.Play(ClickSFX, false); });
		}


		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Storylet/BranchPresenter"; }
		}

		public int ReturnBranch()
		{
			return BranchId;
		}

		public IEnumerator ShowChallengeResult(IEnumerable<IResultPresentation> messages, bool isCompromisedSuccess, Action callback)
		{
			// Only the first difficulty result counts, and other message types are ignored.
			var message = messages.OfType<DifficultyResultPresentation>().FirstOrDefault();
			if (message != null)
			{
				if (message.Succeeded)
				{
					// A compromised success plays its own trigger and the partial-fail sound
					// instead of the success pair.
					Animator.SetTrigger(isCompromisedSuccess ? COMPROMISED_TRIGGER : SUCCESS_TRIGGER);
					SfxService.Play(isCompromisedSuccess ? SfxService.SFXList.ChallengePartialFail : SfxService.SFXList.ChallengeSuccess, false);
				}
				else
				{
					Animator.SetTrigger(FAIL_TRIGGER);
					SfxService.Play(SfxService.SFXList.ChallengeFail, false);
				}

				// Waits a second of real time for the animation, running while the game is paused.
				float count = 0f;
				float total = 1f;

				while (count < total)
				{
					count += Time.unscaledDeltaTime;
					yield return null;
				}
			}

			// The callback runs after the wait, or straight away when there is no difficulty
			// result.
			callback.Invoke();
		}
	}
}
