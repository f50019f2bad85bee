/*
 * Grid of HUD icons that mirrors the active manifest effects. Each call to UpdateManifestEffects
 * is given the full current list. For each of three effect groups it creates one icon with a
 * tooltip if the effect is present, or destroys that icon if it is absent.
 */
using System.Linq;
using System.Collections.Generic;
using static Galdelio.Assets.Code.Galdelio.Game.Player.HeatQualitativeConsequence;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD
{
	public class HUDEffectGridPresenter : Presenter
	{
		/// <summary>
		/// Prefabs that are instantiated under this presenter's transform when their effect becomes
		/// active.
		/// </summary>
		[Header("Manifest Effects Prefabs")]
		public GameObject DecreasedThrust;
		public GameObject IncresedLatThrust;
		public GameObject FaultyWeapon;

		private GameObject _decreasedThrustGo;
		private GameObject _increasedThrustGo;
		private GameObject _faultyWeaponGo;

		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/HUD/HUDEffectGrid"; }
		}

		/// <summary>
		/// The cached instance keeps each icon from being created twice. Repeated calls with the
		/// same list change nothing, and an empty list removes every icon.
		/// </summary>
		public void UpdateManifestEffects( List<ManifestEffect> effects )
		{
			if( effects.Any( x => x == ManifestEffect.ThrusterOff ) )
			{
				if( _decreasedThrustGo == null )
				{
					_decreasedThrustGo = Instantiate( DecreasedThrust, this.Trans );
					Tooltip.Bind( _decreasedThrustGo, "Your engines aren't working at full power!" );
				}
			}
			else if( _decreasedThrustGo != null )
			{
				Destroy( _decreasedThrustGo );
				_decreasedThrustGo = null;
			}

			if( effects.Any( x => x == ManifestEffect.ThrusterOverdrive ) )
			{
				if( _increasedThrustGo == null )
				{
					_increasedThrustGo = Instantiate( IncresedLatThrust, this.Trans );
					Tooltip.Bind( _increasedThrustGo, "Your engines are out of control!" );
				}
			}
			else if( _increasedThrustGo != null )
			{
				Destroy( _increasedThrustGo );
				_increasedThrustGo = null;
			}

			// Either weapon being off shows the same single icon.
			if( effects.Any( x => x == ManifestEffect.PrimaryWeaponOff
			                 || x == ManifestEffect.SecondaryWeaponOff ) )
			{
				if( _faultyWeaponGo == null )
				{
					_faultyWeaponGo = Instantiate( FaultyWeapon, this.Trans );
					Tooltip.Bind( _faultyWeaponGo, "You can no longer fire one of your weapons!" );
				}
			}
			else if( _faultyWeaponGo != null )
			{
				Destroy( _faultyWeaponGo );
				_faultyWeaponGo = null;
			}
		}
	}
}
