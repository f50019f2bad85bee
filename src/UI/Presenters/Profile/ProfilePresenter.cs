/*
 * Fills the player profile with a name, an optional avatar and four status widgets, each set up
 * from its own presentation. The stat columns and the categories container are fields assigned in
 * the prefab, and the categories container is also exposed through the interface.
 */
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities;
using UnityEngine;
using UnityEngine.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Profile
{
	public class ProfilePresenter : Presenter, IProfilePresenter
	{
		public HyperText Name;
		public RawImage Avatar;
		
		public StatusWithNumber Iron;
		public StatusWithNumber Hearts;
		public StatusWithNumber Mirrors;
		public StatusWithNumber Veils;
		
		public RectTransform StatsLeft;
		public RectTransform StatsRight;
		
		public RectTransform CategoriesContainer;

		RectTransform IProfilePresenter.CategoriesContainer { get { return CategoriesContainer; } }

		public void Init(string name, Texture2D avatar, PossessionPresentation iron, PossessionPresentation hearts, PossessionPresentation mirrors, PossessionPresentation veils)
		{
			Name.text = name;
			// A null avatar leaves the texture that is already on the RawImage.
			if (avatar != null)
				Avatar.texture = avatar;
			
			Iron.Setup(iron);
			Hearts.Setup(hearts);
			Mirrors.Setup(mirrors);
			Veils.Setup(veils);
		}

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Profile/Profile"; }
		}
		
	}
}
