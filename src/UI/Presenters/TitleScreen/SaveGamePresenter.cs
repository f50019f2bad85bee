/*
 * One saved-game entry in the load list. The interface exposes the controls object and the two
 * rich text fields, and InitSaveGameProperties writes the captain's name and a details block into
 * them. Dispose destroys the entry's GameObject.
 */
using Candlelight.UI;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using System;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.TitleScreen
{
	public class SaveGamePresenter : Presenter, ISaveGamePresenter
	{
		public GameObject ControlsObject;

		public HyperText CaptainsName;

		public HyperText Details;

		GameObject ISaveGamePresenter.ControlsObject
		{
			get
			{
				return ControlsObject;
			}
		}

		HyperText ISaveGamePresenter.CaptainsName
		{
			get
			{
				return CaptainsName;
			}
		}

		HyperText ISaveGamePresenter.Details
		{
			get
			{
				return Details;
			}
		}

		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/Main Menu/Loading/Saved Game";
			}
		}

		public void Initialise()
		{
		}

		public void InitSaveGameProperties(string captainsName, string location, string savedOn, string gameVersion)
		{
			CaptainsName.text = captainsName;
			// Builds three rich-text lines. For location X, save time Y and version V, it gives
			// bold "Location:" then X, bold "Last saved:" then Y, and an italic "Game version: V".
			Details.text = "<b>Location:</b> " + location + "\n<b>Last saved:</b> " + savedOn + "\n<i>Game version: " + gameVersion + "</i>";
		}

		public override void Dispose()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
