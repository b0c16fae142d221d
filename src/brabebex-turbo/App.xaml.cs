/*
 * Starts the application: records a new install version, registers startup on first launch, shows
 * MainWindow with a tray icon, and in the background loads information and runs an automatic
 * update when enabled. A one-minute DispatcherTimer then starts a scan whenever scheduling is on,
 * activation is valid and the stored next-scan time has passed.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Jet.StoreDataEntityies;

namespace Jet
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        private System.Windows.Forms.NotifyIcon notifyIcon;

        private DispatcherTimer scanTimer;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Failures here are reported but do not stop the window from opening.
            try
            {
                AddInstallVersion();

                // 初回起動時にスタートアップへ登録
                if (JUtil.IsFirstLaunch())
                {
                    JUtil.SetCurrentVersionRun(Assembly.GetExecutingAssembly().Location, JUtil.GetLogonUserName());
                }
            }
            catch (Exception ex)
            {
                JUtil.ErrorReport("E0APP0ANY1", ex, JConst.ErrorLevel.ERROR);
            }

            var window = new MainWindow();
            window.Show();
            CreateNotifyIcon(window);

            // お知らせ・更新情報の取得と自動更新
            var task = new Task(() =>
            {
                // Runs on a thread-pool thread; backgroundUpdate is marshalled to the window's
                // dispatcher and has its own catch, since an exception inside the BeginInvoke
                // callback would not reach any handler here.
                new Model.InformationModel().LoadApi(false);
                if (StoreDataManager.Instance().ScanSettings.AutoUpdate == 1)
                {
                    window.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            window.backgroundUpdate();
                        }
                        catch (Exception ex)
                        {
                            JUtil.ErrorReport("E0UPD0BGD1", ex, JConst.ErrorLevel.NOTICE);
                        }
                    }));
                }
            });
            task.Start();

            // 定期スキャン
            scanTimer = new DispatcherTimer() { Interval = TimeSpan.FromMinutes(1) };
            // DispatcherTimer ticks on the UI thread, so ScheduledScan can call into the window
            // directly.
            scanTimer.Tick += (s, ev) => ScheduledScan(window);
            scanTimer.Start();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Disposing takes the icon out of the tray when the application exits.
            notifyIcon.Dispose();
        }

        /// <summary>
        /// 実行中のバージョンが前回と違えばインストール履歴に追加
        /// </summary>
        private void AddInstallVersion()
        {
            var m = StoreDataManager.Instance();
            var versions = m.InstallVersions;
            var version = JUtil.getAppVersion();
            // Appends only when the list is empty or its last entry differs: with versions A, B
            // and current B nothing is added, with current C an entry for C is appended. The
            // changed list is then assigned back through the InstallVersions setter.
            if (versions.Count == 0 || versions[versions.Count - 1].Version != version)
            {
                versions.Add(new SDInstallVersion() { Version = version, InstallDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
                m.InstallVersions = versions;
            }
        }

        /// <summary>
        /// タスクトレイのアイコン (表示 / 終了)
        /// </summary>
        private void CreateNotifyIcon(MainWindow window)
        {
            var menu = new System.Windows.Forms.ContextMenuStrip();
            menu.Items.Add("表示", null, (s, ev) => ShowMainWindow(window));
            menu.Items.Add("終了", null, (s, ev) => Shutdown());

            notifyIcon = new System.Windows.Forms.NotifyIcon();
            notifyIcon.Icon = System.Drawing.SystemIcons.Application;
            notifyIcon.Text = JConst.Env.App.NameJa;
            notifyIcon.ContextMenuStrip = menu;
            notifyIcon.DoubleClick += (s, ev) => ShowMainWindow(window);
            notifyIcon.Visible = true;
        }

        private void ShowMainWindow(MainWindow window)
        {
            window.Show();
            // Restores a minimized window before activating it; the license check runs on every
            // show.
            window.WindowState = WindowState.Normal;
            window.Activate();
            window.CheckLicense();
        }

        /// <summary>
        /// 次回スキャン日時を過ぎていればスキャンを開始
        /// </summary>
        private void ScheduledScan(MainWindow window)
        {
            try
            {
                var m = StoreDataManager.Instance();
                // Schedule 0 turns scheduled scans off, and without a valid activation no scan
                // starts either.
                if (m.ScanSettings.Schedule == 0 || !JUtil.IsValidActivate())
                {
                    return;
                }
                // Equal-length digit strings compare in time order, so this is a due check only
                // while NextScanYMD uses the same yyyyMMddHHmm form; once due, it holds on every
                // tick until NextScanYMD is moved forward.
                if (string.Compare(DateTime.Now.ToString("yyyyMMddHHmm"), m.NextScanYMD) >= 0)
                {
                    window.scan(false);
                }
            }
            catch (Exception ex)
            {
                JUtil.ErrorReport("E0SCN0TMR1", ex, JConst.ErrorLevel.ERROR);
            }
        }
    }
}
