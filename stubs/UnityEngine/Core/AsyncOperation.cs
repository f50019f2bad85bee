// Stand-in for Unity's UnityEngine.AsyncOperation (scene loads and unloads).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else _completed += value;
            }
            remove => _completed -= value;
        }

        internal void Finish()
        {
            isDone = true;
            progress = 1f;
            _completed?.Invoke(this);
            _completed = null;
        }
    }
}
