/*
 * Cleans up to three user folders by deleting the files under them, with one worker per selected
 * folder. The constructor creates a CleanJTask for each ProcessMenues bit that is set and whose
 * folder path is non-empty, and all children share this listener. Run starts one thread per child,
 * joins them all, then rethrows the first stored child exception. Progress, pause and score calls
 * fan out to the children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Jet.JTasks
{
    /// <summary>
    /// スキャン: ScanSettings.ProcessMenues の領域ごとに不要ファイルを削除する
    /// (1 一時ファイル, 2 インターネットキャッシュ, 4 最近使ったファイルの履歴)
    /// </summary>
    public class ScanJTask : JTask
    {
        private List<CleanJTask> tasks = new List<CleanJTask>();

        public ScanJTask(JTaskListener listener) : base(listener)
        {
            long menues = StoreDataManager.Instance().ScanSettings.ProcessMenues;
            AddArea(menues, 1, Path.GetTempPath(), "一時ファイル");
            AddArea(menues, 2, Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), "インターネットキャッシュ");
            AddArea(menues, 4, Environment.GetFolderPath(Environment.SpecialFolder.Recent), "最近使ったファイルの履歴");
        }

        private void AddArea(long menues, long bit, string path, string name)
        {
            // For example, menues 3 selects temp and internet cache. Bit 4 adds the recent folder
            // only if its path resolves.
            if ((menues & bit) != 0 && !string.IsNullOrEmpty(path))
            {
                tasks.Add(new CleanJTask(listener, path, name));
            }
        }

        /// <summary>
        /// 進捗の最大値 (対象ファイル数)
        /// </summary>
        public int Estimate()
        {
            // This builds each child's file list, which Run reuses, so the estimate matches the
            // units Run counts.
            return tasks.Sum(t => t.Files().Count);
        }

        public int BeforeScore()
        {
            return Score();
        }

        public int AfterScore()
        {
            return Score();
        }

        /// <summary>
        /// スコア = 100 - 不要ファイル 10MB ごとに 1pt (0 未満は 0)
        /// </summary>
        private int Score()
        {
            // Measures whole folder sizes at call time, so Before and After differ by what Run
            // deleted. For example, 250 MB gives 100 − 25 = 75, and 1000 MB or more gives 0.
            long bytes = tasks.Sum(t => JUtil.GetDirectorySize(new DirectoryInfo(t.Path)));
            return (int)Math.Max(0, 100 - bytes / (10 * 1024 * 1024));
        }

        /// <summary>
        /// 領域ごとのスレッドで削除し、全て終わるまで待つ
        /// </summary>
        public void Run()
        {
            var threads = tasks.Select(t => new Thread(t.Run)).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());

            var error = tasks.Select(t => t.Error).FirstOrDefault(e => e != null);
            if (error != null)
            {
                // Keeps the child's original stack trace. Errors from later children are dropped.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public override int Completed()
        {
            return tasks.Sum(t => t.Completed());
        }

        public override void SetPause(bool pause)
        {
            base.SetPause(pause);
            // Each child waits on its own flag. The parent's flag is not consulted by Run.
            tasks.ForEach(t => t.SetPause(pause));
        }
    }

    /// <summary>
    /// 1つの領域のファイルを削除するタスク (使用中のファイルは残す)
    /// </summary>
    class CleanJTask : JTask
    {
        public readonly string Path;
        private readonly string name;
        private List<FileInfo> files;

        /// <summary>
        /// 実行中に起きた例外 (キャンセルを含む)
        /// </summary>
        public Exception Error;

        public CleanJTask(JTaskListener listener, string path, string name) : base(listener)
        {
            this.Path = path;
            this.name = name;
        }

        /// <summary>
        /// 対象ファイル (初回に一覧を作る)
        /// </summary>
        public List<FileInfo> Files()
        {
            if (files == null)
            {
                files = new List<FileInfo>();
                // The list is built once. Later calls return the same list, even after its files
                // are deleted.
                ListFiles(new DirectoryInfo(Path));
            }
            return files;
        }

        private void ListFiles(DirectoryInfo dir)
        {
            try
            {
                // If GetFiles fails, the folder and its subfolders are skipped. A subfolder's
                // failure is caught in its own call, so its siblings are still listed.
                files.AddRange(dir.GetFiles());
                foreach (var sub in dir.GetDirectories())
                {
                    ListFiles(sub);
                }
            }
            catch (Exception)
            {
                // 読めないフォルダは対象外
            }
        }

        public void Run()
        {
            try
            {
                int deleted = 0;
                listener.onStarted(this, FinishedStatus.Running, name + "をスキャンしています...");
                foreach (var file in Files())
                {
                    // Checked before each file, so a pause takes effect between deletions.
                    WaitIfPaused();
                    try
                    {
                        file.Delete();
                        deleted++;
                    }
                    catch (IOException)
                    {
                        // 使用中
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // 権限なし
                    }
                    // Counted whether or not the delete succeeded, so completed ends at the
                    // Files() count used by Estimate.
                    completed++;
                    listener.onProcessing(this, FinishedStatus.Running);
                }
                listener.onFinished(this, FinishedStatus.Succeeded, string.Format("{0}を{1}件削除しました。", name, deleted));
            }
            catch (Exception e)
            {
                // Any other exception, including one from the listener, ends this child early
                // without onFinished. It is kept for ScanJTask.Run to rethrow after all threads
                // join.
                Error = e;
            }
        }
    }
}
