/*
 * Runs the models against the stub API server that TestEnv starts. Activation calls must fail with
 * the server's message and leave the stored data unchanged. CheckStatus must follow the stored
 * agent, license and auth type. LoadApi and UpdateModel must use the informations file and
 * installer folder that the stub serves, and error reports must reach the stub's log. PutInstaller
 * puts a single installer in the update folder and returns its MD5, which the tests pass back as
 * the expected checksum.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using Jet.Exceptions;
using Jet.Model;
using Jet.Properties;
using Jet.StoreDataEntityies;
using Xunit;

namespace Jet.Tests
{
    public class ApiTests
    {
        [Fact]
        public void ActivationCallsAreRefusedWithTheServersMessageAndStoreNothing()
        {
            var m = TestEnv.Reset();
            m.Agent = new SDAgent() { Code = "AG-1" };
            m.License = new SDLicense() { Code = "LC-OLD", ExpireDate = "2030-01-01" };
            // This snapshot of the saved, encoded data is compared at the end to show that none of
            // the refused calls wrote anything.
            var stored = Settings.Default.d;
            var model = new ActivationModel();

            Assert.Equal("代理店コードまたはパスワードが正しくありません。",
                Assert.Throws<UserErrorException>(() => model.AuthAgent("AG-2", "pass", "山田", "山田商店", "東京都", "03-0000-0000")).Message);
            Assert.Equal("ライセンスコードが正しくありません。",
                Assert.Throws<UserErrorException>(() => model.ReActivate("LC-NEW")).Message);
            Assert.Equal("ログインIDまたはパスワードが正しくありません。",
                Assert.Throws<UserErrorException>(() => model.AuthAgentWithLogin("AG-1", "apass", "user", "pass")).Message);
            Assert.Equal("ライセンスが見つかりません。",
                Assert.Throws<UserErrorException>(() => model.InActivate()).Message);

            Assert.Equal(stored, Settings.Default.d);
            // Reload discards the cached data, so this reads what was actually persisted and not
            // the in-memory copy.
            Assert.Equal("LC-OLD", TestEnv.Reload().License.Code);
        }

        [Fact]
        public void CheckStatusForEachStoredState()
        {
            var m = TestEnv.Reset();
            Assert.Equal(ActivationModel.Status.RequireAgent, ActivationModel.CheckStatus());

            m.Agent = new SDAgent() { Code = "AG-1" };
            Assert.Equal(ActivationModel.Status.RequireLicense, ActivationModel.CheckStatus());

            // A license that expired yesterday still counts as needing a license.
            m.License = new SDLicense() { Code = "LC-1", ExpireDate = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") };
            Assert.Equal(ActivationModel.Status.RequireLicense, ActivationModel.CheckStatus());

            m.License = new SDLicense() { Code = "LC-1", ExpireDate = DateTime.Today.AddDays(30).ToString("yyyy-MM-dd") };
            Assert.Equal(ActivationModel.Status.Activated, ActivationModel.CheckStatus());

            // Under LOGIN auth a valid license stays Activated. RequireLogin appears only once the
            // agent and license are cleared.
            Settings.Default["AuthType"] = "LOGIN";
            Assert.Equal(ActivationModel.Status.Activated, ActivationModel.CheckStatus());
            m.Agent = new SDAgent();
            m.License = new SDLicense();
            Assert.Equal(ActivationModel.Status.RequireLogin, ActivationModel.CheckStatus());
        }

        private static string PutInstaller(string version, byte[] bytes)
        {
            // Emptying the folder first leaves exactly one installer, so the stub can only offer
            // the one written here.
            foreach (var f in Directory.GetFiles(TestEnv.UpdateDir))
            {
                File.Delete(f);
            }
            // The stub takes the version from the last dash-separated part of the file name and
            // turns underscores into dots. So "9.8.7" is written as a name ending in -9_8_7.msi
            // and is served back as 9.8.7.
            File.WriteAllBytes(Path.Combine(TestEnv.UpdateDir, "brabebex-turbo-" + version.Replace('.', '_') + ".msi"), bytes);
            using (var md5 = MD5.Create())
            {
                // This is the same lowercase hex MD5 form that UpdateModel computes, so the two
                // values compare equal as strings.
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLower();
            }
        }

        [Fact]
        public void LoadApiStoresTheInformationsAndTheUpdateOffer()
        {
            var m = TestEnv.Reset();
            // The stub inserts this file's text unchanged as the informations value, so it must be
            // a JSON array.
            File.WriteAllText(TestEnv.InformationsFile, "[{\"Title\":\"メンテナンス\",\"Body\":\"12月20日に実施します。\",\"PublishedAt\":\"2026-12-01 10:00:00\",\"ExpiredAt\":\"\"}]");
            var checksum = PutInstaller("9.8.7", new byte[] { 1, 2, 3 });

            // Passing true makes an API failure fail the test instead of being turned into an
            // error report.
            new InformationModel().LoadApi(true);

            m = TestEnv.Reload();
            Assert.Equal("メンテナンス", Assert.Single(m.Informations).Title);
            Assert.Equal("9.8.7", m.UpdateInfo.Version);
            Assert.Equal(checksum, m.UpdateInfo.Checksum);
        }

        /// <summary>
        /// Records which final callback fired and sets Done, so the test thread can wait for the
        /// asynchronous download.
        /// </summary>
        class Listener : UpdateModel.DownloadListener
        {
            public string Result;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public void OnCanceled(object sender, UploadValuesCompletedEventArgs e) { Result = "canceled"; Done.Set(); }
            public void OnFailed(object sender, UploadValuesCompletedEventArgs e) { Result = "failed"; Done.Set(); }
            public void OnSuccessed(object sender, UploadValuesCompletedEventArgs e) { Result = "successed"; Done.Set(); }
            public void OnDownLoadProgress(object sender, UploadProgressChangedEventArgs e) { }
        }

        private static string Download(SDUpdate update)
        {
            // Without a synchronization context, the completion callback runs on a thread-pool
            // thread instead of being posted back to this thread's context. It can therefore fire
            // while this thread is blocked in WaitOne.
            SynchronizationContext.SetSynchronizationContext(null);
            var listener = new Listener();
            new UpdateModel(listener, "1.0.0", update).Downlowd();
            // Fails the test if no final callback fires within 20 seconds.
            Assert.True(listener.Done.WaitOne(20000));
            return listener.Result;
        }

        [Fact]
        public void UpdateModelDownloadsTheOfferAndChecksItsChecksum()
        {
            TestEnv.Reset();
            // A fixed seed makes the 300000 random bytes, and so their checksum, the same on every
            // run.
            var bytes = new byte[300000];
            new Random(1).NextBytes(bytes);
            var checksum = PutInstaller("9.9.0", bytes);
            // This is the same path UpdateModel derives for version 9.9.0.
            var path = JUtil.DownloadFilePath(Path.GetTempPath(), "9.9.0");

            Assert.Equal("successed", Download(new SDUpdate() { Version = "9.9.0", Checksum = checksum }));
            Assert.Equal(bytes, File.ReadAllBytes(path));

            // A wrong checksum reports failure and deletes the file that the first, successful
            // download left at the same path.
            Assert.Equal("failed", Download(new SDUpdate() { Version = "9.9.0", Checksum = "0123456789abcdef0123456789abcdef" }));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void ErrorReportReachesTheServer()
        {
            TestEnv.Reset();
            JUtil.ErrorReport("E9TST9ERR1", new Exception("テスト例外"), JConst.ErrorLevel.ERROR);

            // Polls up to 100 times at 100 ms, about 10 seconds, in case the record appears after
            // ErrorReport returns.
            for (int i = 0; i < 100 && !(File.Exists(TestEnv.ErrorsFile) && File.ReadAllText(TestEnv.ErrorsFile).Contains("E9TST9ERR1")); i++)
            {
                Thread.Sleep(100);
            }
            var log = File.ReadAllText(TestEnv.ErrorsFile);
            // The stub writes each posted field as name=value, so this checks the posted
            // error_code field.
            Assert.Contains("error_code=E9TST9ERR1", log);
            Assert.Contains("テスト例外", log);
        }
    }
}
