/*
 * Kinds of port index entry: Area (0), Shop (1) and Shipyard (2).
 */
namespace Galdelio.Assets.Code.Galdelio.UI.Enums
{
	public enum PortIndexItemType
	{
		Area,
		Shop,
		Shipyard
	}
}
