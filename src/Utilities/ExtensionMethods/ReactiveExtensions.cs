using System;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods
{
    /// <summary>
    /// Bindings of actions to a bool reactive property.
    /// </summary>
    public static class ReactiveExtensions
    {
        /// <summary>
        /// Runs onTrue or onFalse for the current value and every later one.
        /// </summary>
        public static IDisposable BindTriggers(this ReactiveProperty<bool> property, Action onTrue, Action onFalse)
        {
            return property.Subscribe(x =>
            {
                if (x)
                {
                    onTrue();
                }
                else
                {
                    onFalse();
                }
            });
        }

        /// <summary>
        /// Runs the action once, the next time the property becomes true. With fireIfAlreadyTrue it
        /// also runs at once when the property is true already.
        /// </summary>
        public static IDisposable BindSingleTrigger(this ReactiveProperty<bool> property, Action action, bool fireIfAlreadyTrue = false)
        {
            return property.Skip(fireIfAlreadyTrue ? 0 : 1).Where(x => x).First().Subscribe(x => action());
        }
    }
}
