/*
 * Possessions panel that writes the currency line as a bold label, a HyperText currency quad and
 * the amount, and gives its own transform as the category container.
 */
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;
using Candlelight.UI;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Possessions
{

	public class PossessionsPresenter : Presenter, IPossessionsPresenter
	{
		public HyperText Currency;

		public void SetCurrency(int quantity)
		{
			Currency.text = "<b>Sovereigns:</b> " + "<quad class=\"currency\"> " + quantity;
		}

		public RectTransform CategoryContainer
		{
			get { return Trans; }
		}

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Possessions/PossessionsPanel"; }
		}
	}
}
