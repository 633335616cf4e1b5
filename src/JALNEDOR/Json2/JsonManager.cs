using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR.Json2
{
    /// <summary>
    /// Serial queue: the head task runs, and the next one starts only after a response with no
    /// error.
    /// </summary>
    public static class JsonManager
    {
        public static void Start(string url, object[] param = null, Action<JsonController, WWW> result = null, float timeLimit = 0f)
        {
            Action task = null;
            task = () =>
            {
                JsonController jsonController = new JsonController(url, param);

                jsonController.Start((t, www) =>
                {
                    try
                    {
                        if (result != null)
                        {
                            result(t, www);
                        }
                    }
                    finally
                    {
                        // On an error or a time-out the failed task stays at the head and the queue
                        // stalls until ReStart is called. A task cleared away moves nothing.
                        if (www.isDone && string.IsNullOrEmpty(www.error) && _task.Count != 0 && _task[0] == task)
                        {
                            _task.RemoveAt(0);

                            if (_task.Count != 0)
                            {
                                _task[0]();
                            }
                        }
                    }
                }, timeLimit);
            };
            _task.Add(task);

            // Only the first enqueued task starts at once; later ones wait for the chain.
            if (_task.Count == 1)
            {
                _task[0]();
            }
        }

        static readonly List<Action> _task = new List<Action>();

        /// <summary>
        /// Re-runs the head task, for example after a failure.
        /// </summary>
        public static void ReStart()
        {
            if (_task.Count != 0)
            {
                _task[0]();
            }
        }

        /// <summary>
        /// 全停止
        /// </summary>
        public static void Clear()
        {
            // Requests already in flight still complete, but no longer move the queue.
            _task.Clear();
        }
    }
}
