/*
 * Exposes the player's actor, transform and momentum, and the calls that create it at a start
 * position and z rotation, reset it or switch it by a Quality. It also gives the current
 * NodeGraph, the nearest AStarNode and a settable HostileAgents count.
 */
using Priderel.Core;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.Enums;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
	public interface ILocomotiveService
	{
		PlayerController PlayerActor { get; }

		Transform PlayerTransform { get; }

		PlayerMomentum PlayerMomentum { get; }

		void CreateLocomotive(Vector3 startingPos, float zRot);

		void ResetLocomotive();

		NodeGraph GetCurrentNodeGraph();

		AStarNode GetNearestNode();

		void SwitchLocomotive(Quality newLoco);

		int HostileAgents { get; set; }

		void SetNameAndWarp(string name);
	}
}
