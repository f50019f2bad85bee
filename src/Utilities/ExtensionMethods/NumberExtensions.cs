namespace Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods
{
    public static class NumberExtensions
    {
        /// <summary>
        /// A whole percentage as a fraction: 50 gives 0.5.
        /// </summary>
        public static float ToPercent(this int percentage)
        {
            return percentage / 100f;
        }
    }
}
