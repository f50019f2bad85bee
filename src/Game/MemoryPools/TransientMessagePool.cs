/*
 * Zenject pool of TransientMessage objects. Each created item's OnEnd callback despawns it back
 * into this pool.
 */
using Galdelio.Assets.Code.Galdelio.Game.BehaviourScripts;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.MemoryPools
{
    public class TransientMessagePool : MonoMemoryPool<TransientMessage>
    {
        protected override void OnCreated(TransientMessage item)
        {
            item.OnEnd = () => Despawn(item);
        }
    }
}
