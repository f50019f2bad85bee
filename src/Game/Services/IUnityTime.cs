/*
 * Returns the frame delta time and the fixed-step delta time as floats.
 */
namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface IUnityTime
	{
		float DeltaTime();

		float FixedDeltaTime();
	}
}
