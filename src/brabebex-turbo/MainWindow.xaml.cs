/*
 * Hosts the app's single main window, which swaps a fixed set of pages in one frame and keeps the
 * six tab buttons' enabled state in step with the current page. Page and tab lookups index lists
 * by the numeric value of the Pages enum, so list order and enum order must match. Every tab click
 * and the frame's first load first run the activation check, which can redirect to the Start,
 * ReActivate or Login page. Closing only hides the window. Silent background updates also report
 * back through the download listener callbacks here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using Jet.StoreDataEntityies;

namespace Jet
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, Jet.Model.UpdateModel.DownloadListener
    {
        /// <summary>
        /// Each entry sits at the index of its Pages value, so reordering either this list or the
        /// enum sends GetPage and changePage to the wrong page.
        /// </summary>
        List<Page> PageList = new List<Page>() { new Jet.Pages.DashboardPage(), new Jet.Pages.SettingPage(), new Jet.Pages.UpdatePage(), new Jet.Pages.ScanPage(), new Jet.Pages.ReportPage(), new Jet.Pages.LicensePage(), new Jet.Pages.AuthAgentPage(), new Jet.Pages.ReActivatePage(), new Jet.Pages.StartPage(), new Jet.Pages.LoginPage() };

        public enum Pages
        {
            Dashboard,
            Setting,
            Update,
            Scan,
            Report,
            License,
            AuthAgent,
            ReActivate,
            Start,
            Login
        }

        /// <summary>
        /// Set to the last constructed window, so other code can reach the running window without
        /// holding a reference.
        /// </summary>
        public static MainWindow instance;

        private Page currentPage = null;

        public bool isScaning = false;


        List<Button> TabButtons;

        NavigationService Navi;

        Jet.Model.UpdateModel update = null;

        public MainWindow()
        {
            InitializeComponent();

            instance = this;

            // Only the first six Pages values (Dashboard to License) have a tab, and a button's
            // list position is taken as its Pages value in btnShow_Click.
            this.TabButtons = new List<Button>() { btnShowDashboard, btnShowSetting, btnShowUpdate, btnShowScan, btnShowReport, btnShowLicense };

            // Each page gets OnCreate exactly once here, before any OnResume from changePage; a
            // page that does not implement JPageListener makes this cast throw.
            foreach(Page p in this.PageList)
            {
                ((Jet.Pages.JPageListener)p).OnCreate();
            }
            Navi = mainFrame.NavigationService;

        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            _hideWindow();
        }

        public Page GetPage( MainWindow.Pages page)
        {
            return this.PageList[(int)page];
        }
        /// <summary>
        /// Enables every tab and then disables btn, so the active tab cannot be clicked again. A
        /// null btn, as for Start or Login, leaves all tabs enabled.
        /// </summary>
        public void changePage(Pages page, Button btn)
        {
            foreach (var b in this.TabButtons)
            {
                b.IsEnabled = true;
            }

            if (btn != null)
            {
                btn.IsEnabled = false;

            }

            // Returning early when the page is already shown avoids a second OnPause/OnResume
            // pair; the tab state above has already been refreshed.
            if (this.currentPage == this.PageList[(int)page])
            {
                return;
            }
            if (this.currentPage != null)
            {
                ((Jet.Pages.JPageListener)this.currentPage).OnPause();
            }
            this.currentPage = this.PageList[(int)page];
            ((Jet.Pages.JPageListener)this.currentPage).OnResume();
            mainMessage.Text = JUtil.GetMainMessage();
            this.Navi.Navigate(this.currentPage);

        }
        /// <summary>
        /// Picks the matching tab only when the page has one: Scan (3) gets TabButtons[3], while
        /// Start (8) is past the six buttons and passes null.
        /// </summary>
        public void changePage(Pages page)
        {
            Button newBtn = null;
            int newIndex = (int)page;
            if (newIndex < this.TabButtons.Count)
            {
                newBtn = this.TabButtons[newIndex];
            }
            this.changePage(page, newBtn);
        }

        private void btnShow_Click(object sender, RoutedEventArgs e)
        {
            // Same gating as CheckLicense; any unlisted status falls through to the tab's own
            // page.
            switch (Jet.Model.ActivationModel.CheckStatus())
            {
                case Jet.Model.ActivationModel.Status.RequireAgent: this.changePage(MainWindow.Pages.Start); return;
                case Jet.Model.ActivationModel.Status.RequireLicense: this.changePage(MainWindow.Pages.ReActivate); return;
                case Jet.Model.ActivationModel.Status.RequireLogin: this.changePage(MainWindow.Pages.Login); return;
            }

            Button btn = (Button)sender;
            Pages page = (Pages)this.TabButtons.IndexOf(btn);

            this.changePage(page, btn);
        }

        public void CheckLicense()
        {
            switch (Jet.Model.ActivationModel.CheckStatus())
            {
                case Jet.Model.ActivationModel.Status.RequireAgent: this.changePage(MainWindow.Pages.Start); return;
                case Jet.Model.ActivationModel.Status.RequireLicense: this.changePage(MainWindow.Pages.ReActivate); return;
                case Jet.Model.ActivationModel.Status.RequireLogin: this.changePage(MainWindow.Pages.Login); return;
            }

        }

        /// <summary>
        /// BeginInvoke queues the work on the window's dispatcher thread, so this can be called
        /// from a worker thread. It returns before the scan starts.
        /// </summary>
        public void scan(bool changepage= true)
        {
            Dispatcher.BeginInvoke(new Action(() => {
                this._scan(changepage);
            }));
        }

        public void _scan(bool changepage = true)
        {
            ((Jet.Pages.ScanPage)this.PageList[(int)Pages.Scan]).start();
            // The scan is started on the Scan page before the switch, so passing false runs the
            // scan without changing what is on screen.
            if (changepage)
            {
                this.changePage(Pages.Scan);
            }
        }
        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            _hideWindow();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is held down, so other button states return
            // first.
            if (e.ButtonState != MouseButtonState.Pressed)
            {
                return;
            }

            DragMove();
        }

        private void mainFrame_Loaded(object sender, RoutedEventArgs e)
        {
            JUtil.debug("mainFrame_Loaded");
            mainMessage.Text = JUtil.GetMainMessage();
            switch (Jet.Model.ActivationModel.CheckStatus())
            {
                case Jet.Model.ActivationModel.Status.RequireAgent: this.changePage(MainWindow.Pages.Start); break;
                case Jet.Model.ActivationModel.Status.RequireLicense: this.changePage(MainWindow.Pages.ReActivate); break;
                case Jet.Model.ActivationModel.Status.RequireLogin: this.changePage(MainWindow.Pages.Login); break;
                default:
                    // Title and background are set only when no activation step is pending, so the
                    // gating pages keep the window's default look.
                    Title = JConst.Env.App.NameJa;
                    MainPanel.Background = JConst.Env.App.Background;
                    this.changePage(MainWindow.Pages.Dashboard, TabButtons[0]); break;
            }
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _hideWindow();
            // Cancelling the close keeps the window and the process alive; the window is only
            // hidden, as the close button does.
            e.Cancel = true;
        }

        private void _hideWindow()
        {
            Hide();
        }

        public void backgroundUpdate()
        {
            SDUpdate us = StoreDataManager.Instance().UpdateInfo;
            String version = us.Version;
            if (String.IsNullOrEmpty(version))
            {
                return;
            }

            String myVersion = JUtil.getAppVersion();
            // Any difference from the running version, not only a newer one, starts a silent
            // download. An empty stored version skips the check.
            if (version != myVersion)
            {
                update = new Jet.Model.UpdateModel(this, JUtil.getAppVersion(), us);
                update.IsSilentMode = true;
                update.Downlowd();
            }
        }
        public void OnCanceled(object sender, System.Net.UploadValuesCompletedEventArgs e)
        {
        }
        public void OnFailed(object sender, System.Net.UploadValuesCompletedEventArgs e)
        {
        }
        /// <summary>
        /// The finished download is applied on the dispatcher thread. Nothing happens unless
        /// backgroundUpdate created the update model first.
        /// </summary>
        public void OnSuccessed(object sender, System.Net.UploadValuesCompletedEventArgs e)
        {
            if (update == null)
            {
                return;
            }
            this.Dispatcher.BeginInvoke(new Action(() => {
                update.Update();
            }));
        }
        public void OnDownLoadProgress(object sender, System.Net.UploadProgressChangedEventArgs e)
        {
        }
    }
}
