/*
 * Runs queued TaskAction callbacks on a pool of background threads that grows and shrinks with the
 * queue. Add enqueues a TaskItem, may start a worker and signals the shared AutoResetEvent. Each
 * worker dequeues under r_lock, runs the action with optional retries, and exits once the pool
 * exceeds both MinThreadCount and the queued count. Idle workers block on the event, and each Set
 * releases at most one. The registry, queue and limits are guarded by r_lock, and the counters are
 * updated with Interlocked. Monitor is raised after queue or pool changes and after each task
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace TorlaVex.Tool.Utils
{
    public enum TaskState
    {
        Waiting,

        Runing,

        Completed,

        Error = 99,
    }

    public delegate void TaskAction(object? context);

    public class TaskQueue : IDisposable
    {
        /// <summary>
        /// Keyed by ManagedThreadId so a worker can find and remove its own entry through
        /// Thread.CurrentThread.
        /// </summary>
        private readonly Dictionary<int, Thread> r_threads = new Dictionary<int, Thread>();

        private readonly Queue<TaskItem> r_tasks = new Queue<TaskItem>();

        private readonly object r_lock = new object();

        /// <summary>
        /// Passed to every action; it stays null when the parameterless constructor is used.
        /// </summary>
        private readonly object? r_taskContext;

        private AutoResetEvent? _manager_event;

        private int _minThreadCount = 1;

        private int _maxThreadCount = 4;

        private long _completedTaskCount = 0;

        private long _errorTaskCount = 0;

        public TaskQueue()
        {
            _manager_event = new AutoResetEvent(false);
        }

        public TaskQueue(object taskContext) : this()
        {
            r_taskContext = taskContext;
        }

        public int MinThreadCount
        {
            get
            {
                return _minThreadCount;
            }
            set
            {
                lock (r_lock)
                {
                    // Min must stay within 0..MaxThreadCount, so to lower both limits set Min
                    // first.
                    if (value < 0 || value > MaxThreadCount)
                    {
                        throw new ArgumentOutOfRangeException("MinThreadCount >= 0 && MinThreadCount <= MaxThreadCount");
                    }

                    _minThreadCount = value;

                    // Setting Min starts no thread; it wakes one idle worker so that a surplus
                    // worker can re-check whether it should exit.
                    _manager_event!.Set();
                }
            }
        }

        public int MaxThreadCount
        {
            get
            {
                return _maxThreadCount;
            }
            set
            {
                lock (r_lock)
                {
                    // Max must not drop below MinThreadCount. Raising it starts workers until the
                    // new limit or the queued count is reached: with Max 4, 1 worker and 5 queued
                    // tasks, three threads start.
                    if (value < MinThreadCount)
                    {
                        throw new ArgumentOutOfRangeException("MaxThreadCount >= MinThreadCount");
                    }

                    _maxThreadCount = value;

                    while (TryStartNewThread_Unlock())
                    {

                    }
                }
            }
        }

        public int CurrentThreadCount
        {
            get
            {
                lock (r_lock)
                {
                    return r_threads.Count;
                }
            }
        }

        public int CurrentTaskCount
        {
            get
            {
                lock (r_lock)
                {
                    return r_tasks.Count;
                }
            }
        }

        public long CompletedTaskCount => _completedTaskCount;

        /// <summary>
        /// Counts failed attempts, so a retried task can add more than one.
        /// </summary>
        public long ErrorTaskCount => _errorTaskCount;

        /// <summary>
        /// Callers hold r_lock. The new thread's first step takes that lock, so it cannot check for
        /// its own removal before its id is registered below. A worker starts only if one more
        /// stays within both MaxThreadCount and the queued count; with 2 workers and 2 queued
        /// tasks, none starts.
        /// </summary>
        private bool TryStartNewThread_Unlock()
        {
            if (r_threads.Count < MaxThreadCount && r_threads.Count < r_tasks.Count)
            {
                Thread thread = new Thread(TaskQueueLoop);
                thread.IsBackground = true;
                thread.Start();

                r_threads[thread.ManagedThreadId] = thread;

                OnMonitor();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs under r_lock on behalf of the calling worker. It unregisters that worker and
        /// returns true when the pool exceeds both MinThreadCount and the queued count, e.g. Min 1,
        /// 3 workers, 1 queued task.
        /// </summary>
        private bool TryRemoveCurrentThread_Unlock()
        {
            if (r_threads.Count > MinThreadCount && r_threads.Count > r_tasks.Count)
            {
                r_threads.Remove(Thread.CurrentThread.ManagedThreadId);

                OnMonitor();

                return true;
            }
            return false;
        }

        private void TaskQueueLoop()
        {
            while (true)
            {
                TaskItem? task = null;
                try
                {
                    lock (r_lock)
                    {
                        if (TryRemoveCurrentThread_Unlock())
                        {
                            break;
                        }

                        // On an empty queue Dequeue throws InvalidOperationException; the empty
                        // catch leaves task null, so the worker sleeps on the event.
                        task = r_tasks.Dequeue();
                    }
                }
                catch
                {

                }

                if (task == null)
                {
                    _manager_event!.WaitOne();
                    continue;
                }

                OnMonitor();

                // Retry loop: the same task runs again until it succeeds or its error limit is
                // reached.
                while (true)
                {
                    try
                    {
                        // Cleared on every attempt, so a task that finally succeeds ends with no
                        // Exception.
                        task.Exception = null;

                        task.State = TaskState.Runing;

                        task.Action(r_taskContext);

                        task.State = TaskState.Completed;

                        Interlocked.Increment(ref _completedTaskCount);

                        break;
                    }
                    catch (Exception ex)
                    {
                        Interlocked.Increment(ref _errorTaskCount);
                        task.Exception = ex;
                        task.State = TaskState.Error;

                        // A MaxErrorCount of 0 or less means a single attempt. Otherwise it is the
                        // number of retries: with 2, the task runs up to three times, and State
                        // stays Error after the last failure.
                        if (task.MaxErrorCount <= 0 || task.CurrentErrorCount >= task.MaxErrorCount)
                        {
                            break;
                        }

                        task.CurrentErrorCount++;
                    }
                }

                OnMonitor();
            }
        }

        /// <summary>
        /// The returned item lets callers watch State and Exception. Add throws after Dispose or
        /// when action is null.
        /// </summary>
        public TaskItem Add(TaskAction action, int maxErrorCount = 0)
        {
            if (disposedValue)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }

            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            TaskItem taskItem = new TaskItem();
            taskItem.Action = action;
            taskItem.State = TaskState.Waiting;
            taskItem.MaxErrorCount = maxErrorCount;

            lock (r_lock)
            {
                r_tasks.Enqueue(taskItem);
                // At most one worker is started per Add; the Set wakes an idle worker if there is
                // one.
                TryStartNewThread_Unlock();
                _manager_event!.Set();
            }

            OnMonitor();

            return taskItem;
        }

        /// <summary>
        /// Drops only queued tasks; running tasks finish and workers stay.
        /// </summary>
        public void Clear()
        {
            lock (r_lock)
            {
                r_tasks.Clear();
            }

            OnMonitor();
        }

        /// <summary>
        /// Empties the queue and the registry, then aborts each worker; exceptions from Abort are
        /// ignored so every thread is tried.
        /// </summary>
        public void Stop()
        {
            lock (r_lock)
            {
                r_tasks.Clear();

                var values = new List<Thread>(r_threads.Values);

                r_threads.Clear();

                foreach (var item in values)
                {
                    try
                    {
                        item.Abort();
                    }
                    catch
                    {

                    }
                }
            }

            OnMonitor();
        }

        public event EventHandler? Monitor;

        /// <summary>
        /// Handler exceptions are swallowed so a subscriber cannot break a worker loop. The event
        /// is raised on the caller's thread or on a worker's thread.
        /// </summary>
        private void OnMonitor()
        {
            try
            {
                Monitor?.Invoke(this, EventArgs.Empty);
            }
            catch
            {

            }
        }

        #region IDisposable Support 

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The workers are stopped first, so none is left to wait on the event once it
                    // is disposed.
                    Stop();

                    _manager_event?.Dispose();
                    _manager_event = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
