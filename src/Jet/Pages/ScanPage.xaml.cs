/*
 * Drives one scan from a page: Start sets a shared in-progress flag on MainWindow, then runs
 * inProgress on a worker thread, which builds a ScanJTask with this page as listener, runs it and
 * stores a scan report with before and after scores. The task calls back through the listener
 * methods, which record per-task completion in tasksProcess under Lock and queue UI updates on
 * uiSyncContext, since only the UI thread may touch the controls. Pause and Stop feed flags and
 * the cancellation token back to the task, and three continuations route the outcome to finishing,
 * which logs it and resets the page.
 */
#pragma warning disable 1591

namespace Jet.Pages {
    
    
    /// <summary>
    /// ScanPage
    /// </summary>
    public class ScanPage : System.Windows.Controls.Page, Jet.JTasks.JTask.JTaskListener, JPageListener, System.Windows.Markup.IComponentConnector {
        
        
        #line 132 "..\..\..\Pages\ScanPage.xaml"
        /// <summary>
        /// References to the named elements of the page's markup, filled in by Connect while
        /// InitializeComponent loads it; they are null before that.
        /// </summary>
        internal JSubject _scanArea;
        
        #line default
        #line hidden
        
        
        #line 134 "..\..\..\Pages\ScanPage.xaml"
        internal System.Windows.Controls.Button btnStart;
        
        #line default
        #line hidden
        
        
        #line 142 "..\..\..\Pages\ScanPage.xaml"
        internal System.Windows.Controls.Button btnPause;
        
        #line default
        #line hidden
        
        
        #line 150 "..\..\..\Pages\ScanPage.xaml"
        internal System.Windows.Controls.Button btnStop;
        
        #line default
        #line hidden
        
        
        #line 159 "..\..\..\Pages\ScanPage.xaml"
        internal JSubject _progressArea;
        
        #line default
        #line hidden
        
        
        #line 161 "..\..\..\Pages\ScanPage.xaml"
        internal System.Windows.Controls.ProgressBar ProgressBar1;
        
        #line default
        #line hidden
        
        
        #line 169 "..\..\..\Pages\ScanPage.xaml"
        internal JSubject _autoUpdateArea;
        
        #line default
        #line hidden
        
        
        #line 171 "..\..\..\Pages\ScanPage.xaml"
        internal System.Windows.Controls.TextBox textBox;
        
        #line default
        #line hidden
        
        /// <summary>
        /// Set by InitializeComponent so a second call does not load the markup again.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// ScanPage
        /// </summary>
        public ScanPage() {
            InitializeComponent();
        }


        #region SYNC 
        /// <summary>
        /// Replaced on each start; stop cancels it, and onFinished and onPausing check its token on
        /// the thread that calls them.
        /// </summary>
        private System.Threading.CancellationTokenSource cancelTokenSource;
        /// <summary>
        /// Tells finishing which continuation fired; it is used only when neither isCanceling nor
        /// isFailed is set.
        /// </summary>
        private enum TaskFinishStatus { Canceled, Failed, Finished };
        /// <summary>
        /// Guards tasksProcess, which the worker-thread callbacks write and RefreshProgressBar
        /// reads on the UI thread.
        /// </summary>
        private object Lock = new object();
        /// <summary>
        /// Captured when the page is constructed, so construction must happen on the UI thread;
        /// FromCurrentSynchronizationContext throws InvalidOperationException when there is no
        /// current synchronization context. Every task started on it runs on that thread.
        /// </summary>
        public System.Threading.Tasks.TaskScheduler uiSyncContext = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
        /// <summary>
        /// マルチ・スレッドにおける処理の完了率を格納します。
        /// </summary>
        private System.Collections.Generic.Dictionary<Jet.JTasks.JTask, int> tasksProcess = new System.Collections.Generic.Dictionary<Jet.JTasks.JTask, int>();
        /// <summary>
        /// Set by inProgress on the worker thread and read by the button handlers; null until the
        /// first scan reaches that point.
        /// </summary>
        private Jet.JTasks.ScanJTask mainTask;
        #endregion
        #region USERINTERACTION
        /// <summary>
        /// 一時停止中の場合には true
        /// </summary>
        private bool isPausing = false;
        /// <summary>
        /// キャンセル処理中の場合には true
        /// </summary>
        private bool isCanceling = false;
        /// <summary>
        /// タスク実行が失敗した場合には true
        /// </summary>
        private bool isFailed = false;
        /// <summary>
        /// 画面遷移してきたときの最初の処理
        /// </summary>
        public void OnCreate()
        {
            init();
        }

        /// <summary>
        /// この画面から別画面に遷移する際の処理
        /// </summary>
        public void OnPause()
        {
        }

        /// <summary>
        /// 別画面からこの画面に遷移してきた時の処理
        /// </summary>
        public void OnResume()
        {
        }

        /// <summary>
        /// 「タスク開始」ボタンのクリック処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void taskRun_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            start();
        }
        /// <summary>
        /// 「中断」ボタンのクリック処理
        /// </summary>
        private void taskPause_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The same button both pauses and resumes; isPausing says which of the two this click
            // means.
            if (isPausing)
            {
                this.btnPause.Content = "一時停止";
                this.isPausing = false;
                // Resuming re-enables the button at once, unlike pausing, which waits for the
                // onPause callback.
                if (this.mainTask != null) this.mainTask.SetPause(this.isPausing);
                this.ProgressBar1.IsEnabled = true;
                this.btnPause.IsEnabled = true;
                return;
            }
            // While pausing, the button reads 停止中 and stays disabled until onPause confirms the
            // pause on the UI thread and relabels it 再開.
            this.btnPause.Content = "停止中";
            this.isPausing = true;
            if (this.mainTask != null)
            {
                this.addLog("一時停止しています。");
                this.mainTask.SetPause(this.isPausing);
                this.ProgressBar1.IsEnabled = false;
            }
            this.btnPause.IsEnabled = false;
        }

        /// <summary>
        /// 「停止」ボタンのクリック処理
        /// </summary>
        private void taskStop_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            stop();
        }
        #endregion
        #region Initialize

        private void init()
        {
            reset();
        }

        /// <summary>
        /// 状態の初期化
        /// </summary>
        private void reset()
        {
            // Idle state: only Start is enabled. Clearing MainWindow.instance.isScaning here is
            // what lets the next start go ahead.
            this.btnStart.IsEnabled = true;
            this.btnPause.IsEnabled = false;
            this.btnStop.IsEnabled = false;
            this.btnPause.Content = "一時停止";
            this.isPausing = false;
            this.isCanceling = false;
            this.isFailed = false;
            this.ProgressBar1.IsIndeterminate = false;
            this.ProgressBar1.IsEnabled = true;
            this.ProgressBar1.Value = 0;
            // A fresh dictionary drops the counts of the last run, so its tasks no longer add to
            // the bar.
            this.tasksProcess = new System.Collections.Generic.Dictionary<Jet.JTasks.JTask, int>();
            MainWindow.instance.isScaning = false;
        }

        public void start()
        {
            // The flag lives on the shared MainWindow instance, so a second start while a scan
            // runs returns without doing anything; reset clears it when the scan ends.
            if (MainWindow.instance.isScaning)
            {
                return; // 既に起動済み
            }
            MainWindow.instance.isScaning = true;

            this.btnStart.IsEnabled = false;
            this.btnPause.IsEnabled = true;
            this.btnStop.IsEnabled = true;
            this.btnPause.Content = "一時停止";
            // Indeterminate until inProgress knows the estimated maximum.
            this.ProgressBar1.IsIndeterminate = true;
            this.ProgressBar1.Value = 0;
            // clear = true empties the log, so each scan starts a fresh one.
            this.addLog("スキャンを開始します。", true);

            try
            {
                this.cancelTokenSource = new System.Threading.CancellationTokenSource();
                // inProgress runs on a thread-pool thread; the token stops it by itself only if
                // cancellation comes before the delegate starts, after that cancellation reaches
                // the worker through the listener callbacks.
                System.Threading.Tasks.Task task = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    this.inProgress();
                }, this.cancelTokenSource.Token);

                // Exactly one of these three continuations runs, chosen by how the task ended; the
                // others are cancelled. All run on uiSyncContext so finishing can touch controls.
                // Because inProgress catches exceptions from its main body itself, a scan that
                // fails or is cancelled mid-run can still end as RanToCompletion, and finishing
                // tells them apart by isFailed and isCanceling.
                task.ContinueWith((t) => {
                    finishing(TaskFinishStatus.Failed);
                }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted, this.uiSyncContext);
                task.ContinueWith((t) => {
                    finishing(TaskFinishStatus.Finished);
                }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion, this.uiSyncContext);
                task.ContinueWith((t) => {
                    finishing(TaskFinishStatus.Canceled);
                }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskContinuationOptions.OnlyOnCanceled, this.uiSyncContext);
            }
            catch (System.Exception ex)
            {
                // Reached only if creating or scheduling the task throws, before any continuation
                // is attached.
                this.addLog("スキャン中にエラーが発生しました。", false);
                this.isFailed = true;
                JUtil.ErrorReport("E0SCN0ANY1", ex, JConst.ErrorLevel.ERROR);
            }
        }

        /// <summary>
        /// Runs on the worker thread, so every control change is wrapped in a Task started on
        /// uiSyncContext; those updates are queued for the UI thread while this thread carries on.
        /// </summary>
        private void inProgress()
        {
            try
            {
                System.Threading.Tasks.Task PrepareInfoTask = new System.Threading.Tasks.Task(() =>
                {
                    this.addLog("準備中...");
                });
                PrepareInfoTask.Start(this.uiSyncContext);

                mainTask = new Jet.JTasks.ScanJTask(this);

                // Estimate becomes the progress bar maximum, which RefreshProgressBar later fills
                // with the sum of per-task Completed values; BeforeScore is read before Run so the
                // report can set it against AfterScore.
                int estimatedMax = this.mainTask.Estimate();
                int before = this.mainTask.BeforeScore();

                // Blocks only the worker thread for three seconds; the UI stays responsive.
                System.Threading.Thread.Sleep(3000);

                System.Threading.Tasks.Task updateMaxTask = new System.Threading.Tasks.Task(() =>
                {
                    this.ProgressBar1.IsIndeterminate = false;
                    this.ProgressBar1.Maximum = estimatedMax;
                });
                updateMaxTask.Start(this.uiSyncContext);

                // Run blocks this thread while the scan works and calls back into the listener
                // methods; an OperationCanceledException thrown from onFinished or onPausing
                // during it lands in the catch below if nothing handles it on the way.
                this.mainTask.Run();

                // 終了準備中
                System.Threading.Tasks.Task tentative = new System.Threading.Tasks.Task(() =>
                {
                    this.ProgressBar1.IsIndeterminate = true;
                    this.addLog("終了準備中...");
                });
                tentative.Start(this.uiSyncContext);

                int after = this.mainTask.AfterScore();
                // Element 0 of the returned array is stored as beforeScore and element 1 as
                // afterScore.
                int[] score = JUtil.toScore(before, after);
                StoreDataManager dataManager = StoreDataManager.Instance();

                var report = new StoreDataEntityies.SDScanReport();
                // Local time as yyyy-MM-dd HH:mm:ss text.
                report.scanDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                report.scanMessage = "スキャン処理を実施しました。";
                report.beforeScore = score[0];
                report.afterScore = score[1];
                dataManager.InsertScanReport(report, 3);
                // App.ScheduledScan compares NextScanYMD with the current time each minute, so the
                // value written here decides when the timer next starts a scan.
                dataManager.NextScanYMD = Jet.JUtil.GetNextScanDate();
                
                System.Threading.Thread.Sleep(3000);

                System.Threading.Tasks.Task progress = new System.Threading.Tasks.Task(() =>
                {
                    this.ProgressBar1.IsIndeterminate = false;
                });
                progress.Start(this.uiSyncContext);
            } 
            catch (System.OperationCanceledException)
            {
            } 
            catch (System.Exception exx)
            {
                // A cancellation is caught first and ignored, since finishing reports it through
                // isCanceling; any other exception sets isFailed, which finishing checks before
                // the continuation status.
                this.isFailed = true;
                System.Threading.Tasks.Task r = new System.Threading.Tasks.Task(() =>
                {
                    this.addLog("スキャン中にエラーが発生しました。", false);
                });
                r.Start(this.uiSyncContext);
                JUtil.ErrorReport("E0SCN0ANY2", exx, JConst.ErrorLevel.ERROR);
            } 
            finally
            {
                // Runs on every exit path, leaving the bar indeterminate until reset turns that
                // off.
                System.Threading.Tasks.Task r = new System.Threading.Tasks.Task(() =>
                {
                    this.ProgressBar1.IsIndeterminate = true;
                });
                r.Start(this.uiSyncContext);
            }
        }

        /// <summary>
        /// スキャンをキャンセルする。
        /// </summary>
        private void stop()
        {
            // Set first so callbacks stop logging their messages and finishing reports a cancel
            // whatever the task status.
            this.isCanceling = true;
            this.btnStop.IsEnabled = false;
            this.btnPause.IsEnabled = false;
            this.addLog("スキャンをキャンセルしています。", false);
            if (this.mainTask != null)
            {
                this.mainTask.SetPause(true);
            }
            // SetPause(true) goes out before Cancel; the token only takes effect when the worker
            // next calls onFinished or onPausing, or if the delegate has not started yet.
            this.cancelTokenSource.Cancel();
        }

        /// <summary>
        /// タスクの実行完了時に呼び出されます。
        /// </summary>
        private void finishing(TaskFinishStatus st)
        {
            // Order matters: isCanceling wins over isFailed, and both win over st, because a
            // cancelled or failed scan can arrive here as Finished. For example, stop during Run
            // makes onFinished throw OperationCanceledException, inProgress swallows it, the
            // Finished continuation fires, and the log still shows the cancel message.
            string status = "";
            if (this.isCanceling)
            {
                this.addLog("スキャンをキャンセルしました。", false);
                init();
                return;
            }
            if (this.isFailed)
            {
                this.addLog("スキャンを中断しました。", false);
                init();
                return;
            }
            switch (st)
            {
                case TaskFinishStatus.Canceled:
                    status = "スキャンをキャンセルしました。";
                    break;
                case TaskFinishStatus.Failed:
                    status = "スキャンを中断しました。";
                    break;
                case TaskFinishStatus.Finished:
                    status = "スキャンが無事終了しました。";
                    break;
            }
            this.addLog(status, false);
            // Every branch ends in init, which resets buttons, flags and the shared isScaning
            // flag.
            init();
        }
        #endregion
        #region JTaskListener Support
        /// <summary>
        /// 現在の進捗状況を画面に適用させます。
        /// </summary>
        private void RefreshProgressBar()
        {
            // Sums the last Completed value of each task seen; tasks at 30 and 45 give Value 75
            // against the Maximum set from Estimate. Runs on the UI thread but takes the same lock
            // as the worker callbacks.
            lock (this.Lock)
            {
                int status = 0;
                foreach (int val in this.tasksProcess.Values)
                {
                    status += val;
                }
                this.ProgressBar1.Value = status;
            }
        }

        /// <summary>
        /// タスクの開始時に呼び出されます。
        /// </summary>
        /// <param name="task">開始されたタスク</param>
        public void onStarted(Jet.JTasks.JTask task, Jet.JTasks.JTask.FinishedStatus status, string message = null)
        {
            lock (Lock)
            {
                // Dictionary.Add throws ArgumentException if the same task starts twice before a
                // reset; the indexer used by the other callbacks adds or overwrites instead.
                this.tasksProcess.Add(task, 0);
                // The UI task runs after the lock here is released, then RefreshProgressBar takes
                // the lock on the UI thread for its read.
                System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(delegate
                {
                    // Messages are dropped once a cancel is under way so they do not follow the
                    // cancel notice.
                    if (message != null && this.isCanceling == false) this.addLog(message);
                    this.RefreshProgressBar();
                });
                t.Start(this.uiSyncContext);
            }
        }

        /// <summary>
        /// 実行中のタスクによって呼び出されます。
        /// </summary>
        /// <param name="task">実行中のタスク</param>
        // [実行中] 状態
        public void onProcessing(Jet.JTasks.JTask task, Jet.JTasks.JTask.FinishedStatus status, string message = null)
        {
            lock (Lock)
            {
                // Completed is read on the caller's thread at callback time, not when the queued
                // UI update runs.
                this.tasksProcess[task] = task.Completed();

                System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(delegate
                {
                    if (message != null && this.isCanceling == false) this.addLog(message);
                    this.RefreshProgressBar();
                });
                t.Start(this.uiSyncContext);
            }
        }

        /// <summary>
        /// タスクの終了時に呼び出されます。
        /// </summary>
        /// <param name="task">終了したタスク</param>
        public void onFinished(Jet.JTasks.JTask task, Jet.JTasks.JTask.FinishedStatus status, string message = null)
        {
            lock (Lock)
            {
                this.tasksProcess[task] = task.Completed();

                System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(delegate
                {
                    if (message != null && this.isCanceling == false) this.addLog(message);
                    this.RefreshProgressBar();
                });
                t.Start(this.uiSyncContext);
                // Thrown after the UI update is queued, so the last progress still reaches the
                // bar; leaving the lock block by the exception releases Lock.
                this.cancelTokenSource.Token.ThrowIfCancellationRequested(); // キャンセル処理 (cancel処理で認識されます)
            }
        }

        /// <summary>
        /// タスクが一時停止しようとしているときに呼び出されます。。
        /// </summary>
        /// <param name="task">一時停止しようとしているタスク</param>
        public void onPausing(Jet.JTasks.JTask task)
        {
            lock (Lock)
            {
                // Lets a pausing task be cancelled: the exception travels back up through the
                // task's own call into this method.
                this.cancelTokenSource.Token.ThrowIfCancellationRequested(); // キャンセル処理 (cancel処理で認識されます)
            }
        }
        /// <summary>
        /// タスクが一時停止したときに呼び出されます。。
        /// </summary>
        /// <param name="task">一時停止したタスク</param>
        public void onPause(Jet.JTasks.JTask task)
        {
            lock (Lock)
            {
                System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(delegate
                {
                    // Checked on the UI thread when the update runs, so if the user has already
                    // pressed resume the label is left alone.
                    if (this.isPausing)
                    {
                        this.addLog("スキャンを一時停止しました。", false);
                        this.btnPause.Content = "再開";
                        this.btnPause.IsEnabled = true;
                    }
                });
                t.Start(this.uiSyncContext);
            }
        }

        /// <summary>
        /// タスクが一時停止から解除したときに呼び出されます。
        /// </summary>
        /// <param name="task">一時停止から解除したタスク</param>
        public void onResume(Jet.JTasks.JTask task)
        {
            lock (Lock)
            {
                System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(delegate
                {
                    // Logged only if the page is not pausing at the moment the queued update runs.
                    if (this.isPausing == false)
                    {
                        this.addLog("スキャンを再開しました。");
                    }
                });
                t.Start(this.uiSyncContext);
            }
        }
        #endregion

        /// <summary>
        /// 指定されたテキストをログとして画面に適用させます。
        /// </summary>
        /// <param name="message">ログメッセージ</param>
        /// <param name="clear"></param>
        public void addLog(string message, bool clear = false)
        {
            // With clear the box is emptied and the message starts it; otherwise a newline goes
            // before the message, so the text never ends in a newline. Must run on the UI thread,
            // which is why worker code queues it through uiSyncContext.
            if (clear)
            {
                textBox.Clear();
            }
            else
            {
                textBox.AppendText(System.Environment.NewLine);
            }
            textBox.AppendText(message);
            this.textBox.ScrollToEnd();
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/brabebex-turbo;component/pages/scanpage.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Pages\ScanPage.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Builds a delegate for the named handler method on this page instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            // Each connectionId stands for one named element of the markup; ids 2 to 4 also attach
            // the button click handlers.
            switch (connectionId)
            {
            case 1:
            this._scanArea = ((JSubject)(target));
            return;
            case 2:
            this.btnStart = ((System.Windows.Controls.Button)(target));
            
            #line 134 "..\..\..\Pages\ScanPage.xaml"
            this.btnStart.Click += new System.Windows.RoutedEventHandler(this.taskRun_Click);
            
            #line default
            #line hidden
            return;
            case 3:
            this.btnPause = ((System.Windows.Controls.Button)(target));
            
            #line 142 "..\..\..\Pages\ScanPage.xaml"
            this.btnPause.Click += new System.Windows.RoutedEventHandler(this.taskPause_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.btnStop = ((System.Windows.Controls.Button)(target));
            
            #line 150 "..\..\..\Pages\ScanPage.xaml"
            this.btnStop.Click += new System.Windows.RoutedEventHandler(this.taskStop_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this._progressArea = ((JSubject)(target));
            return;
            case 6:
            this.ProgressBar1 = ((System.Windows.Controls.ProgressBar)(target));
            return;
            case 7:
            this._autoUpdateArea = ((JSubject)(target));
            return;
            case 8:
            this.textBox = ((System.Windows.Controls.TextBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
