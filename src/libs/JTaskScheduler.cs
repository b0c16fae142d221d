/*
 * Registers and removes Windows scheduled tasks by running schtasks.exe with a built command line.
 * It waits for the process to exit and throws on any non-zero exit code.
 */
using System;
using System.Diagnostics;

namespace Jet
{
    /// <summary>
    /// Windows タスクスケジューラ (schtasks.exe) への登録
    /// </summary>
    public class JTaskScheduler
    {
        /// <summary>
        /// ユーザーのログオン時にアプリケーションを起動するタスクを登録
        /// </summary>
        public void RegisterExecTask(string name, string appPath, string user = null)
        {
            // /F overwrites a task of the same name. The app path is wrapped in escaped quotes so
            // a path with spaces stays one command in /TR.
            var args = string.Format("/Create /F /SC ONLOGON /TN \"{0}\" /TR \"\\\"{1}\\\"\"", name, appPath);
            if (!string.IsNullOrEmpty(user))
            {
                // /IT lets the task run only while that user is logged on interactively.
                args += string.Format(" /RU \"{0}\" /IT", user);
            }
            Run(args);
        }

        /// <summary>
        /// タスクの登録解除
        /// </summary>
        public void RemoveTask(string name)
        {
            Run(string.Format("/Delete /F /TN \"{0}\"", name));
        }

        private void Run(string args)
        {
            JUtil.debug("schtasks " + args);
            var info = new ProcessStartInfo("schtasks", args) { UseShellExecute = false, CreateNoWindow = true };
            using (var p = Process.Start(info))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    throw new Exception("schtasks exit code: " + p.ExitCode);
                }
            }
        }
    }
}
