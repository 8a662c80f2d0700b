/*
 * One queued unit of work for TaskQueue: its action, a unique Id, retry limits, the last exception
 * and a State that raises change notifications.
 */
using System;

namespace TorlaVex.Tool.Utils
{
    public class TaskItem : NotifyPropertyChangeBase
    {
        private TaskState _state = TaskState.Waiting;

        public TaskAction Action { get; internal set; } = null!;

        public string Id { get; } = Guid.NewGuid().ToString();

        public TaskState State
        {
            get
            {
                return _state;
            }
            // The internal setters limit updates to this assembly, such as TaskQueue's worker
            // loop.
            internal set
            {
                SetValue(ref _state, value);
            }
        }

        public int MaxErrorCount { get; internal set; } = 0;

        public int CurrentErrorCount { get; internal set; } = 0;

        public Exception? Exception { get; internal set; } = null;
    }
}
