/*
 * Shows one highway effect from an icon name, description and level, using the sprite provider
 * passed in.
 */
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Providers;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic.Qualities
{
	public interface IHighwayEffectPresenter : IPresenter
	{
		void Init(string iconName, string description, int level, IWellKnownSpriteProvider spriteProvider);
	}
}
