/*
 * Reacts to character events: quality changes, death and victory, time steps, supply reduction,
 * fuel reduction scaled by delta time, terror and heat increases, and a terror reset. It receives
 * its character and equipment services through Initialise.
 */
using Priderel.Core.QAssoc;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public interface ICharacterUpdateHandler
    {
        void Initialise(ICharacterService characterService, IEquipmentService equipmentService);
        void QualityLevelChange(CharacterQPossession characterQPossession);
        void PlayerHasDied();
        void PlayerHasWon();
        void TimeIncrement();
        void SupplyReduce();
        void FuelReduction(float deltaTime);
        void TerrorIncrease();
        void HeatIncrease(int heatIncrease);
        void ResetTerror();
    }
}
