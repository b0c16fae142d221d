/*
 * Runs ScanJTask on junk files created under the test temp folder and checks deletion, progress
 * counts, scores, listener events and pausing. The last test puts the project's stubs folder first
 * on PATH, so the schtasks found there writes the arguments it receives to the file named by
 * SCHTASKS_LOG. It then checks the register and remove commands that JUtil issues.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Jet.JTasks;
using Jet.StoreDataEntityies;
using Xunit;

namespace Jet.Tests
{
    public class ScanTests
    {
        /// <summary>
        /// Keeps event names in arrival order. Add and Heard lock the list because the pause test
        /// reads it while the scan thread is still adding to it.
        /// </summary>
        class Listener : JTask.JTaskListener
        {
            public readonly List<string> Events = new List<string>();
            private void Add(string e) { lock (Events) { Events.Add(e); } }
            public bool Heard(string e) { lock (Events) { return Events.Contains(e); } }
            public void onStarted(JTask task, JTask.FinishedStatus status, string message = null) { Add("started"); }
            public void onProcessing(JTask task, JTask.FinishedStatus status, string message = null) { Add("processing"); }
            public void onFinished(JTask task, JTask.FinishedStatus status, string message = null) { Add("finished:" + message); }
            public void onPausing(JTask task) { Add("pausing"); }
            public void onPause(JTask task) { Add("pause"); }
            public void onResume(JTask task) { Add("resume"); }
        }

        /// <summary>
        /// TMPDIR (テスト用フォルダ) に不要ファイルを作る
        /// </summary>
        private static string[] MakeJunk(long bigFileSize)
        {
            // Starts from empty stored data whose only scan setting is ProcessMenues = 1.
            var m = TestEnv.Reset();
            m.ScanSettings = new SDScanSettings() { ProcessMenues = 1 };
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "junk", "sub")).FullName;
            // The three files sit at three depths: junk/sub, junk itself through "..", and the
            // temp root.
            var files = new[] { Path.Combine(dir, "a.tmp"), Path.Combine(dir, "..", "b.log"), Path.Combine(Path.GetTempPath(), "c.tmp") };
            foreach (var f in files)
            {
                File.WriteAllText(f, "junk");
            }
            // File.Create truncates c.tmp and SetLength then sets its size to exactly bigFileSize,
            // replacing the text written above.
            using (var big = File.Create(files[2]))
            {
                big.SetLength(bigFileSize);
            }
            return files;
        }

        [Fact]
        public void ScanDeletesTheJunkAndScoresBeforeAndAfter()
        {
            // The third file is 25 MiB, that is 26214400 bytes.
            var files = MakeJunk(25L * 1024 * 1024);
            var listener = new Listener();
            var task = new ScanJTask(listener);

            // The estimate must match Completed and the number of processing events after Run.
            int estimate = task.Estimate();
            int before = task.BeforeScore();
            task.Run();
            int after = task.AfterScore();

            Assert.All(files, f => Assert.False(File.Exists(f)));
            Assert.Equal(estimate, task.Completed());
            Assert.True(estimate >= 3);
            Assert.True(before <= 98);
            Assert.Equal(100, after);
            Assert.Equal("started", listener.Events.First());
            Assert.Equal(estimate, listener.Events.Count(e => e == "processing"));
            Assert.StartsWith("finished:一時ファイルを", listener.Events.Last());
        }

        [Fact]
        public void PausedScanWaitsUntilResumed()
        {
            var files = MakeJunk(10);
            var listener = new Listener();
            var task = new ScanJTask(listener);
            task.Estimate();
            // Pausing before Run makes the worker thread stop before it deletes anything.
            task.SetPause(true);

            var thread = new Thread(task.Run);
            thread.Start();
            // Half a second lets the thread reach the pause, so the checks below see nothing
            // deleted and both pause events.
            Thread.Sleep(500);
            Assert.Equal(0, task.Completed());
            Assert.True(File.Exists(files[0]));
            Assert.True(listener.Heard("pause"));
            Assert.True(listener.Heard("pausing"));

            task.SetPause(false);
            // The 10-second timeout turns a scan that never resumes into a failure instead of a
            // hang.
            Assert.True(thread.Join(10000));
            Assert.Contains("resume", listener.Events);
            Assert.All(files, f => Assert.False(File.Exists(f)));
        }

        [Fact]
        public void AutostartIsRegisteredAndRemovedWithTheTaskScheduler()
        {
            var stubs = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up through parent folders from the test binaries until one contains a stubs
            // folder.
            while (!Directory.Exists(Path.Combine(stubs, "stubs")))
            {
                // BaseDirectory ends with '/', and GetDirectoryName("/a/b/") gives "/a/b", so the
                // slash is trimmed first to step up to "/a".
                stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
            }
            var log = Path.Combine(TestEnv.DataDir, "schtasks.log");
            File.Delete(log);
            // The ':' separator follows the Unix PATH format.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(stubs, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("SCHTASKS_LOG", log);

            JUtil.SetCurrentVersionRun("/opt/jet/brabebex-turbo.exe", "user1");
            JUtil.RemoveBootRunTask();

            var lines = File.ReadAllLines(log);
            Assert.Equal("/Create /F /SC ONLOGON /TN " + JConst.Env.App.Namespace + " /TR \"/opt/jet/brabebex-turbo.exe\" /RU user1 /IT", lines[0]);
            Assert.Equal("/Delete /F /TN " + JConst.Env.App.Namespace, lines[1]);
        }
    }
}
