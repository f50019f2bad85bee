/*
 * Initialises tooltips, and binds one to a GameObject with a title alone, a title and body, an
 * image with title and body, or a title with content from a Func<string>.
 */
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface ITooltip
	{
		void Init();

		void Bind(GameObject gameObject, string title);

		void Bind(GameObject gameObject, string title, Func<string> getContent);

		void Bind(GameObject gameObject, string title, string body);

		void Bind(GameObject gameObject, Sprite image, string title, string body);
	}
}
