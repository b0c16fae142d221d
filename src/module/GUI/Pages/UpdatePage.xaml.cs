/*
 * Shows the current and offered versions and drives checking, downloading and installing. Checking
 * asks InformationModel to reload from the server, then ShowVersions rereads the stored
 * UpdateInfo. Installing creates an UpdateModel with this page as listener and starts the
 * download. Its callbacks either run the install or end with a message. isDownloading, changed
 * only through SetDownloading, gates both buttons and the progress bar.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Jet.Exceptions;
using Jet.Model;

namespace Jet.Pages
{
    public partial class UpdatePage : Page, JPageListener, UpdateModel.DownloadListener
    {
        private UpdateModel update = null;
        private bool isDownloading = false;

        public UpdatePage()
        {
            InitializeComponent();
        }

        public void OnCreate()
        {
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
            ShowVersions();
        }

        // 表示を更新
        private void ShowVersions()
        {
            var info = StoreDataManager.Instance().UpdateInfo;
            string version = info.Version;
            // An update counts as offered when a version is stored and differs from the running
            // one. A stored older version also counts.
            bool offered = !String.IsNullOrEmpty(version) && version != JUtil.getAppVersion();

            currentVersion.text = JUtil.getAppVersion();
            latestVersion.text = String.IsNullOrEmpty(version) ? "なし" : version;
            publishedAt.text = offered ? info.PublishedAt : "";
            publishedAt.Visibility = offered ? Visibility.Visible : Visibility.Collapsed;

            btnCheck.IsEnabled = !isDownloading;
            btnInstall.IsEnabled = !isDownloading && offered;
            progress.Visibility = isDownloading ? Visibility.Visible : Visibility.Collapsed;
        }

        private void btnCheck_Click(object sender, RoutedEventArgs ev)
        {
            bool ok = false;
            status.Text = "";
            try
            {
                new InformationModel().LoadApi(true);
                ok = true;
            }
            catch (UserErrorException e)
            {
                MessageBox.Show(e.Message, "アップデート");
            }
            catch (Exception e)
            {
                JUtil.ErrorReport("E0UPD0ANY1", e, JConst.ErrorLevel.NOTICE);
                MessageBox.Show("更新の確認に失敗しました。", "アップデート");
            }
            ShowVersions();
            // Status is set only after a successful check. It reads btnInstall.IsEnabled, which
            // ShowVersions has just refreshed.
            if (ok)
            {
                status.Text = btnInstall.IsEnabled ? "新しいバージョンがあります。" : "お使いのバージョンは最新です。";
            }
        }

        private void btnInstall_Click(object sender, RoutedEventArgs ev)
        {
            try
            {
                // If UpdateModel construction throws, the flag was never set and Finish just
                // clears it. Once SetDownloading(true) has run, Finish is what re-enables the
                // buttons.
                update = new UpdateModel(this, JUtil.getAppVersion(), StoreDataManager.Instance().UpdateInfo);
                SetDownloading(true);
                status.Text = "ダウンロード中です...";
                update.Downlowd();
            }
            catch (Exception e)
            {
                JUtil.ErrorReport("E0UPD0ANY1", e, JConst.ErrorLevel.NOTICE);
                Finish("ダウンロードに失敗しました。");
            }
        }

        private void SetDownloading(bool downloading)
        {
            isDownloading = downloading;
            progress.IsIndeterminate = downloading;
            progress.Value = 0;
            ShowVersions();
        }

        // ダウンロード終了（失敗・キャンセル）
        private void Finish(string message)
        {
            // Clearing the flag first re-enables the buttons before the message box blocks.
            SetDownloading(false);
            status.Text = message;
            MessageBox.Show(message, "アップデート");
        }

        public void OnCanceled(object sender, UploadValuesCompletedEventArgs e)
        {
            Finish("ダウンロードがキャンセルされました。");
        }

        public void OnFailed(object sender, UploadValuesCompletedEventArgs e)
        {
            Finish("ダウンロードに失敗しました。");
        }

        public void OnSuccessed(object sender, UploadValuesCompletedEventArgs e)
        {
            // Success leaves isDownloading set, so the buttons stay disabled while installing.
            // Only an install failure calls Finish.
            progress.IsIndeterminate = false;
            progress.Value = 100;
            status.Text = "ダウンロードが完了しました。インストールを開始します。";
            MessageBox.Show(status.Text, "アップデート");
            try
            {
                update.Update();
            }
            catch (Exception ex)
            {
                JUtil.ErrorReport("E0UPD0ANY1", ex, JConst.ErrorLevel.NOTICE);
                Finish("インストールに失敗しました。");
            }
        }

        public void OnDownLoadProgress(object sender, UploadProgressChangedEventArgs e)
        {
            // With no known total the bar is indeterminate. For example, 2,500 of 10,000 bytes
            // gives 25.
            if (e.TotalBytesToReceive > 0)
            {
                progress.IsIndeterminate = false;
                progress.Value = e.BytesReceived * 100.0 / e.TotalBytesToReceive;
            }
            else
            {
                progress.IsIndeterminate = true;
            }
        }
    }
}
