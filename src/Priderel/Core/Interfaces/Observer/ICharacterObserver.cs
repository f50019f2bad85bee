using Priderel.Core.QAssoc;

namespace Priderel.Core.Interfaces.Observer
{
    /// <summary>
    /// Told of every change to a character; the game adds its own survival readings.
    /// </summary>
    public interface ICharacterObserver
    {
        void ActionTaken(Character character, int numActions);
        void CardTaken(Character character, int numCards);
        void QualityLevelChange(Character character, CharacterQPossession characterQPossession);
        void StatusChange(Character character);
        void FuelChange(float percentageThroughFuel);
        void SuppliesChange(float percentageThroughSupplies);
        void HeatChange(int heat);
        void CurrentExpChange(int currentExp);
        void DockingChange(bool isDocked);
    }
}
