/*
 * Empty PropertyAttribute used to tag serialized fields; it carries no data.
 */
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game
{
	public class UniqueIdentifierAttribute : PropertyAttribute
	{
    }
}
