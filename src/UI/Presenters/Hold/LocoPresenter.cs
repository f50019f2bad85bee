/*
 * Ship-hold layout that maps an item category and slot type to one of eleven fixed RectTransforms.
 */
using Priderel.Interfaces.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.UI.BaseClasses;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.UI.Presenters.Hold
{
	public class LocoPresenter : Presenter, ILocoPresenter
	{
		public RectTransform Weapon1;
		public RectTransform Weapon2;
		public RectTransform Bridge1;
		public RectTransform Bridge2;
		public RectTransform Bridge3;
		public RectTransform Plating1;
		public RectTransform Plating2;
		public RectTransform Plating3;
		public RectTransform Auxiliary1;
		public RectTransform Auxiliary2;
		public RectTransform Auxiliary3;

		/// <summary>
		/// SmallWeapon and LargeWeapon share Weapon1 and Weapon2, and a tertiary weapon slot falls
		/// through to null. A primary Companion reuses Auxiliary3. Any other pair returns null, so
		/// callers must handle null.
		/// </summary>
		public RectTransform GetSlotRect(Category cat, SlotType type)
		{
			if (cat == Category.SmallWeapon || cat == Category.LargeWeapon)
				if (type == SlotType.Primary) return Weapon1;
			if (cat == Category.SmallWeapon || cat == Category.LargeWeapon)
				if (type == SlotType.Secondary) return Weapon2;

			if (cat == Category.Bridge && type == SlotType.Primary) return Bridge1;
			if (cat == Category.Bridge && type == SlotType.Secondary) return Bridge2;
			if (cat == Category.Bridge && type == SlotType.Tertiary) return Bridge3;

			if (cat == Category.Plating && type == SlotType.Primary) return Plating1;
			if (cat == Category.Plating && type == SlotType.Secondary) return Plating2;
			if (cat == Category.Plating && type == SlotType.Tertiary) return Plating3;

			if (cat == Category.Auxiliary && type == SlotType.Primary) return Auxiliary1;
			if (cat == Category.Auxiliary && type == SlotType.Secondary) return Auxiliary2;
			if (cat == Category.Auxiliary && type == SlotType.Tertiary) return Auxiliary3;

			if (cat == Category.Companion && type == SlotType.Primary) return Auxiliary3;
			return null;
		}

		/// <summary>
		/// The path ends at a folder rather than a single prefab name.
		/// </summary>
		public override string PrefabPath
		{
			get { return "Prefabs/UI/Views/Ship Hold Images/"; }
		}
	}
}
