/*
 * Shows or hides prompt text, hides or shows the prompt's UI object, and has Init.
 */
namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IInteractionPrompt
	{
		void Show(string content);

		void Hide();

		void HideInteractionPromptUIObject();

		void ShowInteractionPromptUIObject();

		void Init();
	}
}
