/*
 * The two panel slots, Primary (0) and Secondary (1), that IUIDirector takes as PanelOrder.
 */
namespace Galdelio.Assets.Code.Galdelio.UI
{
	public enum PanelOrder
	{
		Primary,
		Secondary
	}
}
