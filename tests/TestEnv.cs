/*
 * Shared setup for every test class. The first Reset migrates the settings, recreates the stub
 * data folders beside the test binaries, starts the stub API server on a free loopback port and
 * points ApiUrl at it. Every Reset then restores the auth settings and empties the saved data.
 * Reload clears StoreDataManager's cached data by reflection, so the next Instance call reads the
 * saved settings again. Parallel tests are off because all tests share this server, the settings
 * and that single instance.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Jet.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jet.Tests
{
    /// <summary>
    /// テスト環境: 保存データの初期化と API サーバーのスタブ
    /// </summary>
    static class TestEnv
    {
        public static readonly string DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubdata");
        public static readonly string InformationsFile = Path.Combine(DataDir, "informations.json");
        public static readonly string UpdateDir = Path.Combine(DataDir, "updates");
        public static readonly string ErrorsFile = Path.Combine(DataDir, "errors.log");

        private static Stubs.ApiServer server;

        /// <summary>
        /// 空の保存データから始める (スタブ起動、設定は既定値)
        /// </summary>
        public static StoreDataManager Reset()
        {
            // The scan tests write junk into the temp folder, and this check stops them when that
            // folder is /tmp itself.
            if (Path.GetTempPath().TrimEnd('/') == "/tmp")
            {
                throw new InvalidOperationException("TMPDIR をテスト用フォルダに向けてください (README)");
            }
            if (server == null)
            {
                // 初回の設定移行 (Upgrade) は設定を読み直すので、書き換える前に済ませる
                JUtil.SettingUpgrade();
                if (Directory.Exists(DataDir))
                {
                    Directory.Delete(DataDir, true);
                }
                Directory.CreateDirectory(UpdateDir);
                // Binding to port 0 lets the OS pick a free port. The listener is then stopped so
                // the stub's HttpListener can bind that port.
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                int port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                server = Stubs.ApiServer.Start(port, InformationsFile, UpdateDir, ErrorsFile);
                // The trailing /api/ matches the prefix that the stub listens on.
                Settings.Default["ApiUrl"] = "http://127.0.0.1:" + port + "/api/";
            }
            Settings.Default["AuthType"] = "LICENSE";
            Settings.Default["UnlimitedLicense"] = false;
            // An empty saved-data string makes Reload start from defaults.
            Settings.Default.d = "";
            return Reload();
        }

        /// <summary>
        /// 保存済みの設定から読み直す (アプリの再起動と同じ)
        /// </summary>
        public static StoreDataManager Reload()
        {
            // Reflection reaches the private static instance field and the private Data field. If
            // either is renamed, GetField returns null and this line throws.
            var instance = typeof(StoreDataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Nulling Data makes the next Instance call load again from Settings.Default.d.
            typeof(StoreDataManager).GetField("Data", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(instance, null);
            return StoreDataManager.Instance();
        }
    }
}
