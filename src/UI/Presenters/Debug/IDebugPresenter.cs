/*
 * Debug screen presenter that returns containers for generic and date editors and for quality,
 * QPos and warp lists. It exposes streams to update repositories, refresh, spawn the world and
 * refresh warp.
 */
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Debug
{
	public interface IDebugPresenter : IPresenter
	{
		RectTransform GenericEditor();

		RectTransform DateEditor();

		RectTransform GetQualityList();

		RectTransform GetQPosList ();

		RectTransform GetWarpList();

		UniRx.IObservable<UniRx.Unit> UpdateRepositories {get;}

		UniRx.IObservable<UniRx.Unit> Refresh {get;}

		UniRx.IObservable<UniRx.Unit> SpawnWorld {get;}

		UniRx.IObservable<UniRx.Unit> RefreshWarp {get;}

		/// <summary>
		/// Event is written with global:: and its namespace, so it names Priderel.Core.Event and
		/// nothing else in scope; the call shows setting, area and event details.
		/// </summary>
		void SetupDetails(Setting setting, Area area, global::Priderel.Core.Event theEvent);
	}

}
