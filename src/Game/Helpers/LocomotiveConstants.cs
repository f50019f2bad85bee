namespace Galdelio.Assets.Code.Galdelio.Game.Helpers
{
    public static class LocomotiveConstants
    {
        /// <summary>
        /// Names a new captain's locomotive may be given.
        /// </summary>
        public static readonly string[] StartingNames =
        {
            "Persistence", "Dauntless", "Steadfast", "Iron Maiden", "Resolute", "Vagrant Star",
            "Old Faithful", "Nightingale", "Wayfarer", "Ember"
        };
    }
}
