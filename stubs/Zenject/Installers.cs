// Stand-in for Zenject's MonoInstaller (installers src/ derives from).
using UnityEngine;

namespace Zenject
{
    /// <summary>Adds bindings to the container it is injected with.</summary>
    public class MonoInstaller : MonoBehaviour
    {
        [Inject]
        private DiContainer _container;

        protected DiContainer Container => _container;

        public virtual void InstallBindings()
        {
        }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }
}
