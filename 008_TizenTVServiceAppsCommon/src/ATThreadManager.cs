/*
 * Routes a callback to the right thread: work meant for a worker is handed to FSParallelThread
 * when the caller is on the main thread and run inline otherwise, and work meant for the main
 * thread is run inline there or passed to FSEventManager.Send from any other thread. Both routes
 * decide with CheckMainThread, which compares the current managed thread ID with the ID captured
 * once when the singleton is built. So the first GetInstance call fixes which thread counts as
 * main. Exceptions thrown while dispatching or running inline are logged by message and not
 * rethrown.
 */
using System;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsCommon
{
    public class ATThreadManager : Singleton<ATThreadManager>
    {
        /// <summary>
        /// Captured once in the constructor; if it is null, the comparison in CheckMainThread is
        /// always false, so every caller is treated as a worker thread.
        /// </summary>
        private int? mainThreadID;
        private ATThreadManager()
        {
            mainThreadID = BPIFactory.GetInstance().MainThreadID();
        }

        /** -------------------- Function Getform --------------------
        * Func name : SendTaskToWorkerThread
        * Description : This is a interface for modules to send tasks to child thread. Use can use obj
        * to passthe value to child thread
        * --------------------------------------------------------------- */
        public void SendTaskToWorkerThread(WorkerTask workerTask, object obj = null)
        {
            try
            {
                AppsCommonLogger.Debug("");
                // On a worker thread the task runs synchronously before this method returns, so
                // the caller sees its effects at once; on the main thread it is only handed off.
                if (CheckMainThread())
                {
                    AppsCommonLogger.Debug("main thread, send task to worker thread");
                    FSParallelThread.Task(workerTask, obj);
                }
                else
                {
                    AppsCommonLogger.Debug("worker thread, Invoke task directly");
                    if (workerTask != null)
                    {
                        workerTask(obj);
                    }
                    else
                    {
                        AppsCommonLogger.Debug("workerTask is empty!!!");
                    }

                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }

        }

        /** -------------------- Function Getform --------------------
        * Func name : SendTaskToMainThread
        * Description : This is a interface for modules to send tasks to main thread. Use can use obj
        * to passthe value to main thread
        * --------------------------------------------------------------- */
        public void SendTaskToMainThread<T>(FSEventManager.FunctionCallback<T> callback, T obj, bool checkDeadlock = true, FSEventManager.Priority priority = FSEventManager.Priority.PRIORITY_NORMAL)
        {
            try
            {
                AppsCommonLogger.Debug("");
                // checkDeadlock and priority only reach FSEventManager.Send; the inline path on
                // the main thread ignores them.
                if (CheckMainThread())
                {
                    AppsCommonLogger.Debug("main thread, Invoke task directly");
                    if (callback != null)
                    {
                        callback(obj);
                    }
                    else
                    {
                        AppsCommonLogger.Debug("callback is empty!!!");
                    }
                }
                else
                {
                    AppsCommonLogger.Debug("worker thread, send task to main thread");
                    FSEventManager.Send<T>(callback, obj, checkDeadlock, priority);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }

        }

        private bool CheckMainThread()
        {
            AppsCommonLogger.Debug("current thread = " + Thread.CurrentThread.ManagedThreadId + ", main thread = " + mainThreadID);
            return Thread.CurrentThread.ManagedThreadId == mainThreadID;
        }
    }
}
