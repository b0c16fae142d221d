/*
 * Downloads an offered installer, checks it and runs it. The constructor fixes the target path in
 * the temp folder from the offered version. Downlowd starts an asynchronous API download, and its
 * completion arrives in OnCompleted. OnCompleted writes the bytes to that path, compares their MD5
 * with the offered checksum and tells the listener the outcome. Update uses the same path, so it
 * needs a successful download first; it hands the file to msiexec and then ends the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using Jet.StoreDataEntityies;

namespace Jet.Model
{
    /// <summary>
    /// アップデートのダウンロードとインストール
    /// </summary>
    class UpdateModel
    {
        /// <summary>
        /// ダウンロード結果を受け取るリスナー
        /// </summary>
        public interface DownloadListener
        {
            void OnCanceled(object sender, UploadValuesCompletedEventArgs e);
            void OnFailed(object sender, UploadValuesCompletedEventArgs e);
            void OnSuccessed(object sender, UploadValuesCompletedEventArgs e);
            void OnDownLoadProgress(object sender, UploadProgressChangedEventArgs e);
        }

        /// <summary>
        /// インストーラを画面なしで実行する
        /// </summary>
        public bool IsSilentMode = false;

        private DownloadListener listener;
        private string version;
        private SDUpdate update;
        private string filePath;

        public UpdateModel(DownloadListener listener, string version, SDUpdate update)
        {
            this.listener = listener;
            this.version = version;
            this.update = update;
            // The path depends only on the temp folder and the offered version, so downloading the
            // same version again writes to the same file.
            this.filePath = JUtil.DownloadFilePath(Path.GetTempPath(), update.Version);
        }

        /// <summary>
        /// 提供中のバージョンを非同期でダウンロードする
        /// </summary>
        public void Downlowd()
        {
            JUtil.debug(string.Format("Download {0} -> {1}", version, update.Version));
            JFactory.Api().Download(update.Version, OnCompleted, listener.OnDownLoadProgress);
        }

        private void OnCompleted(object sender, UploadValuesCompletedEventArgs e)
        {
            // A cancelled download goes only to OnCanceled. Reading e.Result here would throw,
            // because the event args raise the stored error or cancellation on access.
            if (e.Cancelled)
            {
                listener.OnCanceled(sender, e);
                return;
            }
            try
            {
                if (e.Error != null)
                {
                    // Rethrowing sends transport errors down the same failure path as a bad
                    // checksum.
                    throw e.Error;
                }
                File.WriteAllBytes(filePath, e.Result);
                // The comparison ignores case, so an uppercase digest from the server matches the
                // lowercase one built by Checksum.
                if (!string.Equals(Checksum(filePath), update.Checksum, StringComparison.OrdinalIgnoreCase))
                {
                    // The mismatched file is deleted before failure is reported, so no corrupt
                    // installer is left at the path that Update runs.
                    File.Delete(filePath);
                    throw new InvalidDataException("Checksum error: " + update.Version);
                }
            }
            catch (Exception ex)
            {
                JUtil.debug(ex);
                // OnFailed receives the original event args, not the caught exception; the
                // exception goes only to debug output.
                listener.OnFailed(sender, e);
                return;
            }
            listener.OnSuccessed(sender, e);
        }

        /// <summary>
        /// ファイルの MD5
        /// </summary>
        private static string Checksum(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                // For example, hash bytes 0xAB, 0x01 become "AB-01" from BitConverter and then
                // "ab01". An MD5 always gives 32 lowercase hex characters.
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// ダウンロードしたインストーラを実行してアプリケーションを終了する
        /// </summary>
        public void Update()
        {
            var args = string.Format("/i \"{0}\"", filePath);
            if (IsSilentMode)
            {
                // The /quiet option runs Windows Installer without a user interface.
                args += " /quiet";
            }
            Process.Start("msiexec", args);
            // The process exits right after starting msiexec and does not wait for it to finish.
            Environment.Exit(0);
        }
    }
}
