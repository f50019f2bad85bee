/*
 * ScriptableObject asset holding inspector-assigned sprites for four highway qualities and one
 * goods item. It exposes each sprite through the interface and can look up the qualities by name.
 */
using Galdelio.Assets.Code.Galdelio.UI.Providers;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Providers
{
	public class WellKnownSpriteProvider : ScriptableObject, IWellKnownSpriteProvider
	{
		[Header("Highway Qualities")]
		public Sprite Iron;

		public Sprite Mirrors;

		public Sprite Veils;

		public Sprite Hearts;

		[Header("Goods")]
		public Sprite Sovereigns;

		Sprite IWellKnownSpriteProvider.Iron
		{
			get
			{
				return Iron;
			}
		}

		Sprite IWellKnownSpriteProvider.Mirrors
		{
			get
			{
				return Mirrors;
			}
		}

		Sprite IWellKnownSpriteProvider.Veils
		{
			get
			{
				return Veils;
			}
		}

		Sprite IWellKnownSpriteProvider.Hearts
		{
			get
			{
				return Hearts;
			}
		}

		Sprite IWellKnownSpriteProvider.Sovereigns
		{
			get
			{
				return Sovereigns;
			}
		}

		/// <summary>
		/// Matches exact, case-sensitive names only: "Iron" gives the Iron sprite, but "iron",
		/// "Sovereigns", null or any other name returns null.
		/// </summary>
		public Sprite GetByName(string name)
		{
			if (name == "Iron")
			{
				return Iron;
			}
			if (name == "Mirrors")
			{
				return Mirrors;
			}
			if (name == "Veils")
			{
				return Veils;
			}
			if (name == "Hearts")
			{
				return Hearts;
			}
			return null;
		}
	}
}
