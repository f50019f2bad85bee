/*
 * Shows or hides prompt text, and hides or shows its UI object.
 */
namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Generic
{
	public interface IInteractionPromptPresenter
	{
		void Show(string content);

		void Hide();

		void HideInteractionUIObject();

		void ShowInteractionUIObject();
	}
}
