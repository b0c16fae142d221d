/*
 * Base for long-running tasks that report to a listener and can be paused. Subclasses count
 * finished units in completed and call WaitIfPaused between units. SetPause may be called from
 * another thread, hence the volatile flag. The waiting thread polls that flag every 100 ms.
 */
using System.Threading;

namespace Jet.JTasks
{
    /// <summary>
    /// 進捗をリスナーに通知するタスク
    /// </summary>
    public abstract class JTask
    {
        /// <summary>
        /// タスクの状態を受け取るリスナー
        /// </summary>
        public interface JTaskListener
        {
            void onStarted(JTask task, FinishedStatus status, string message = null);
            void onProcessing(JTask task, FinishedStatus status, string message = null);
            void onFinished(JTask task, FinishedStatus status, string message = null);
            void onPausing(JTask task);
            void onPause(JTask task);
            void onResume(JTask task);
        }

        /// <summary>
        /// タスクの状態
        /// </summary>
        public enum FinishedStatus
        {
            Running,
            Succeeded,
            Failed
        }

        protected JTaskListener listener;

        /// <summary>
        /// 処理済みの単位数
        /// </summary>
        protected int completed = 0;

        private volatile bool pause = false;

        protected JTask(JTaskListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// 処理済みの単位数
        /// </summary>
        public virtual int Completed()
        {
            // ScanJTask overrides this to sum its child tasks.
            return completed;
        }

        /// <summary>
        /// 一時停止 / 再開
        /// </summary>
        public virtual void SetPause(bool pause)
        {
            this.pause = pause;
        }

        /// <summary>
        /// 一時停止中は再開まで待つ (待機中は onPausing を呼ぶ)
        /// </summary>
        protected void WaitIfPaused()
        {
            // A pause is noticed only at the next call, so a task stops at unit boundaries.
            if (!pause)
            {
                return;
            }
            // The listener gets onPause once, onPausing about every 100 ms while paused, and
            // onResume once after the flag clears.
            listener.onPause(this);
            while (pause)
            {
                listener.onPausing(this);
                Thread.Sleep(100);
            }
            listener.onResume(this);
        }
    }
}
