/*
 * Static helpers shared across the application. They cover activation checks that read the
 * StoreDataManager singleton, user settings behind a one-time migration, debug logging to the
 * console and a temp file, background error reporting, scan scheduling and small system queries.
 * The activation checks build on each other: IsActivated is the base, IsInvalidActivate and
 * IsValidActivate add the expiry test through RemainDays, and GetMainMessage combines them into
 * the main-screen text. Settings readers call SettingUpgrade first so that values from a previous
 * version are migrated before they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.IO;
using System.Collections.Specialized;
using System.Windows;
using System.Reflection;
using Jet.Api;
using Jet.Exceptions;
using Jet.Pages;
using Jet.StoreDataEntityies;
using System.Management;

namespace Jet
{
    /// <summary>
    /// ユーティリティクラス
    /// </summary>
    public class JUtil
    {
        /// <summary>
        /// ネットワークに接続中か。
        /// オフラインの場合はfalse
        /// 注)簡素な判定です
        /// </summary>
        /// <returns></returns>
        public static bool IsOnLine()
        {
            // True when any network interface is reported as available. It does not test whether
            // the server can be reached.
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// アプリケーションバージョンを取得
        /// ※msiのバージョン番号ではなく、アセンブリバージョン
        /// </summary>
        /// <returns></returns>
        public static string getAppVersion()
        {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            return string.Format("{0}.{1}.{2}", ver.Major, ver.Minor, ver.Build);
        }

        /// <summary>
        /// プロキシ認証情報を取得
        /// プロキシ認証情報が存在しない場合にnullを返却
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetProxyInfo()
        {
            // Migrates settings first so that proxy values from a previous install are visible.
            Jet.JUtil.SettingUpgrade();
            var info = new Dictionary<string, string>();

            // Both user and password must be set, and a URL alone yields null. Credentials without
            // a URL yield an empty "url" entry.
            if (!string.IsNullOrEmpty(Jet.Properties.Settings.Default.proxyUser)
                && !string.IsNullOrEmpty(Jet.Properties.Settings.Default.proxyPasswd))
            {
                info["user"] = Jet.Properties.Settings.Default.proxyUser;
                info["pass"] = Jet.Properties.Settings.Default.proxyPasswd;
                info["url"] = "";
                if (!string.IsNullOrEmpty(Jet.Properties.Settings.Default.proxyUrl)){
                    info["url"] = Jet.Properties.Settings.Default.proxyUrl;
                }

                return info;
            }

            return null;
        }

        /// <summary>
        /// Basic認証情報を取得
        /// Basic認証情報が存在しない場合にnullを返却
        /// </summary>
        /// <returns></returns>
        public static string GetBasicAuth()
        {
            // Runs the same migration as the proxy reader. An empty stored value is returned as
            // null rather than an empty string.
            Jet.JUtil.SettingUpgrade();

            if (!string.IsNullOrEmpty(Jet.Properties.Settings.Default.basicAuth))
            {
                return Jet.Properties.Settings.Default.basicAuth;
            }

            return null;
        }

        /// <summary>
        /// 代理店が未登録かを返す
        /// </summary>
        /// <returns></returns>
        public static bool IsNoAgent()
        {
            var m = StoreDataManager.Instance();
            // An empty agent code is the not-registered marker, which is also the default of
            // SDAgent.Code.
            return m.Agent.Code == "" ? true : false;
        }

        /// <summary>
        /// アクティベーション状態をチェックする為の情報を返す
        /// </summary>
        /// <returns></returns>
        public static bool IsActivated()
        {
            var m = StoreDataManager.Instance();
            // A null license is reported at NOTICE level and treated as not activated instead of
            // causing an exception further down.
            if (m.License == null)
            {
                JUtil.ErrorReport("E0DBG0ANY1", new Exception("storeData.License is NULL"), JConst.ErrorLevel.NOTICE);
                return false;
            }

            // A limited license needs an expiry date. With the unlimited flag an empty date is
            // accepted and only the code decides.
            if (JConst.Env.UnlimitedLicense == false && m.License.ExpireDate == "")
            {
                return false;
            }

            if (m.License.Code == "")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// アクティベート済み(有効期限OK)
        /// </summary>
        /// <returns></returns>
        public static bool IsValidActivate()
        {
            // True only when the install is activated and not expired.
            return (IsActivated() && !IsInvalidActivate());
        }

        /// <summary>
        /// アクティベート済み(有効期限切れ)
        /// </summary>
        /// <returns></returns>
        public static bool IsInvalidActivate()
        {
            // Not being activated counts as invalid, so this returns true for never-activated
            // installs as well as expired ones. An unlimited license is never treated as expired.
            if (!IsActivated()) { return true; }
            if (JConst.Env.UnlimitedLicense) { return false; }
            return (RemainDays() < 0) ? true : false;
        }

        /// <summary>
        /// ライセンス有効期限までの残日数を返す
        /// </summary>
        /// <returns></returns>
        public static int RemainDays()
        {
            var m = StoreDataManager.Instance();
            // An empty date yields -1, so IsInvalidActivate treats it as expired.
            if (m.License.ExpireDate == "")
            {
                return (-1);
            }

            // The date is parsed with the current culture and the day count is truncated. For
            // example, expiry 2016-01-10 with today 2016-01-01 gives 9, and a date already passed
            // gives a negative number.
            DateTime e = DateTime.Parse(m.License.ExpireDate);
            DateTime t = DateTime.Today;
            TimeSpan d = e - t;
            return d.Days;
        }

        /// <summary>
        /// The file listener is created once, on the first debug call made in debug mode, and
        /// reused afterwards. The filename passed on that first call therefore decides the log
        /// file.
        /// </summary>
        private static TextWriterTraceListener twtl = null;

        /// <summary>
        /// デバッグ
        /// </summary>
        /// <param name="msg"></param>
        public static void debug(string msg)
        {
            debug(msg, JConst.Env.App.LogName);
        }

        /// <summary>
        /// デバッグ
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="filename"></param>
        public static void debug(string msg, string filename)
        {
            try {
                // A console listener is added only when the collection is empty, so repeated calls
                // do not duplicate console output.
                if (Debug.Listeners.Count == 0)
                {
                    // コンソールへ出力
                    Debug.Listeners.Add(new TextWriterTraceListener(Console.Out));
                }

                // The temp-folder log file is opened only in debug mode, and AutoFlush writes each
                // line to disk immediately.
                if (twtl == null && JConst.DEBUG_MODE)
                {
                    // ファイルへ出力
                    twtl = new TextWriterTraceListener(
                        new StreamWriter(string.Format("{0}\\{1}", System.IO.Path.GetTempPath(), filename))
                        { AutoFlush = true }, "LogFile");
                    Debug.Listeners.Add(twtl);
                }

                // Each line is prefixed with a local timestamp such as 2016-01-01 11:00:00.
                msg = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg;
                // Trace and Debug share one listener collection, so the listeners added above
                // receive this line. Any logging failure is swallowed below so that logging never
                // breaks the caller.
                Trace.WriteLine(msg);

            }
            catch (Exception)
            {
                // NOP
            }

        }

        /// <summary>
        /// デバッグ
        /// </summary>
        /// <param name="e"></param>
        /// <param name="filename"></param>
        public static void debug(Exception e, string filename = null)
        {
            // A null filename falls back to the default log name through the one-argument
            // overload.
            if(filename != null)
            {
                debug(StackTraceAsString(e), filename);
                return;
            }

            debug(StackTraceAsString(e));
        }

        /// <summary>
        /// リクエストパラメータをデバッグ出力
        /// </summary>
        /// <param name="msg"></param>
        public static void debug(NameValueCollection msg)
        {
            // Enumerating a NameValueCollection yields its keys, and the indexer joins several
            // values for one key with commas.
            foreach (var key in msg)
            {
                debug(string.Format("{0} => {1}", key, msg[(string)key]));
            }
        }

        /// <summary>
        /// 例外オブジェクトから例外情報文字列を作成して返却
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public static string StackTraceAsString(Exception error)
        {
            // Builds plain text in labelled sections: the exception type, the message, the runtime
            // stack trace, and then one file:line entry per frame.
            String CrLf = Environment.NewLine;
            var builder = "";

            builder += "-- Exception --" + CrLf;
            builder += error.GetType().FullName + CrLf;

            builder += "-- Message --" + CrLf;
            builder += error.Message + CrLf;

            builder += "-- Trace --" + CrLf;
            builder += error.StackTrace + CrLf;

            builder += "-- StackTrace --" + CrLf;
            System.Diagnostics.StackTrace st = new StackTrace(error, true);
            if (st.GetFrames() != null){
                foreach (System.Diagnostics.StackFrame frame in st.GetFrames()){
                    builder += frame.GetFileName() + ":" + frame.GetFileLineNumber() + Environment.NewLine;
                }
            }

            // Only the first inner exception is added; deeper nesting is not walked.
            var ie = error.InnerException;
            if (ie != null)
            {
                builder += "-- InnterException --" + CrLf;
                builder += ie.GetType().FullName + CrLf;

                builder += "-- InnterMessage --" + CrLf;
                builder += ie.Message + CrLf;

                builder += "-- Trace --" + CrLf;
                builder += ie.StackTrace + CrLf;

                builder += "-- StackTrace --" + CrLf;
                System.Diagnostics.StackTrace st2 = new StackTrace(ie, true);
                if(st2.GetFrames() != null){
                    foreach (System.Diagnostics.StackFrame frame in st2.GetFrames()){
                        builder += frame.GetFileName() + ":" + frame.GetFileLineNumber() + Environment.NewLine;
                    }
                }
            }

            return builder;
        }

        /// <summary>
        /// エラーレポート送信
        /// ※サーバサイドにエラー情報を送信する
        /// </summary>
        /// <param name="error"></param>
        /// <param name="level"></param>
        public static void ErrorReport(string errorCode, Exception error, JConst.ErrorLevel level)
        {
            try
            {
                // All the work runs on a background task, so reporting does not block the caller.
                // The outer catch covers only creating and starting that task.
                var task = new Task(() =>
                {
                    // RestApiClient
                    ApiClient api = Jet.JFactory.Api();

                    var trace = StackTraceAsString(error);
                    // Each field starts as UNKNOWN and is filled inside its own try, so one failed
                    // lookup, such as a null license, does not stop the report.
                    string appVersion = "UNKNOWN";
                    string licenseCode = "UNKNOWN";
                    string os = "UNKNOWN";

                    try
                    {
                        appVersion = JUtil.getAppVersion();
                        if (string.IsNullOrEmpty(appVersion)) { appVersion = "UNKNOWN"; }
                    }
                    catch (Exception) { }

                    try
                    {
                        licenseCode = StoreDataManager.Instance().License.Code;
                        if (string.IsNullOrEmpty(licenseCode)) { licenseCode = "UNKNOWN"; }
                    }
                    catch (Exception) { }

                    try
                    {
                        os = JUtil.GetFullOSString();
                        if (string.IsNullOrEmpty(os)) { os = "UNKNOWN"; }
                    }
                    catch (Exception) { }


                    try
                    {
                        // The error level is sent as its integer value, and a failed send is
                        // silently dropped.
                        api.AddError((int)level, trace, appVersion, licenseCode, errorCode, os);
                    }
                    catch (Exception)
                    {
                        // NOP
                    }

                    return;
                });

                task.Start();

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 指定ディレクトリ以下の総Byte数を取得
        /// </summary>
        /// <param name="dirInfo"></param>
        /// <returns></returns>
        public static long GetDirectorySize(DirectoryInfo dirInfo)
        {
            // Files and subfolders are summed in separate try blocks, so an unreadable part still
            // keeps whatever was counted before the exception.
            long size = 0;
            try
            {
                // ファイルサイズを取得
                foreach (FileInfo fileInfo in dirInfo.GetFiles())
                {
                    size += fileInfo.Length;
                }
            }
            catch (Exception)
            {

            }

            try
            {
                // 下位のディレクトリのファイルサイズを取得（再帰を使用）
                foreach (DirectoryInfo subdirInfo in dirInfo.GetDirectories())
                {
                    // Each subfolder's total is added recursively, so the result covers the whole
                    // tree below dirInfo.
                    size += GetDirectorySize(subdirInfo);
                }
            }
            catch (Exception)
            {

            }

            // 合計サイズを返す
            return size;
        }

        /// <summary>
        /// Declared without a DateTimeKind; GetUnixTime subtracts it from a value already converted
        /// to UTC.
        /// </summary>
        private static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// 時間をUNIX時間に変換する
        /// </summary>
        /// <param name="targetTime"></param>
        /// <returns></returns>
        public static long GetUnixTime(DateTime targetTime)
        {
            // Local or unspecified values are treated as local time and converted to UTC first.
            // For example, 1970-01-02 00:00 UTC gives 86400.
            targetTime = targetTime.ToUniversalTime();
            TimeSpan elapsedTime = targetTime - UNIX_EPOCH;
            return (long)elapsedTime.TotalSeconds;
        }

        /// <summary>
        /// スコアの整合性
        /// </summary>
        /// <param name="beforeScore"></param>
        /// <param name="afterScore"></param>
        /// <returns></returns>
        public static int[] toScore(int beforeScore, int afterScore)
        {
            // Keeps the after score from falling below the before score: (80, 60) returns [80,
            // 80], while (60, 80) is returned as is.
            if (afterScore < beforeScore)
            {
                return new int[] { beforeScore, beforeScore };
            }
            else
            {
                return new int[] { beforeScore, afterScore };
            }
        }


        /// <summary>
        ///   文字列をMD5で変換して ハッシュ値を返す。
        /// </summary>
        /// <param name="s">
        /// 変換する文字列
        /// </param>
        /// <returns>new md5 hash</returns>
        public static string MD5(string s)
        {
            // Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, which gives
            // a 32-character string.
            var bytes = Encoding.UTF8.GetBytes(s);
            var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            var data = md5.ComputeHash(bytes);
            md5.Clear();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (byte b in data){
                sb.Append(b.ToString("x2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// OSのビット数を返す
        /// </summary>
        /// <returns></returns>
        public static string GetSystemBit()
        {
            return Environment.Is64BitOperatingSystem ? "64" : "32";
        }

        /// <summary>
        /// OSバージョン + ビット数 + SP を取得
        /// </summary>
        /// <returns></returns>
        public static string GetFullOSString()
        {
            // The result starts with the OS description, then a dot and "64" or "32".
            var os = Environment.OSVersion;
            
            // OSタイプ + バージョン
            var t = os.ToString() + "." + GetSystemBit();
            
            // もしあればSP
            var sp = os.ServicePack;
            // The service pack is appended after another dot only when the OS reports one.
            // Otherwise the string ends with the bit count.
            if (!string.IsNullOrEmpty(sp)){
                t += "." + sp;
            }
            
            return t;
        }

        /// <summary>
        /// Macアドレスを取得
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
                       
            // Stays empty when no interface is up.
            string ret = "";
            
            foreach (System.Net.NetworkInformation.NetworkInterface ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                // Only interfaces that are up are considered. Their name, description, unicast
                // addresses and gateways are written to the console.
                if (ni.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                {
                    //名称
                    Console.WriteLine(ni.Name);
                    //説明
                    Console.WriteLine(ni.Description);

                    //IPアドレス割り当て情報
                    System.Net.NetworkInformation.IPInterfaceProperties ipProp = ni.GetIPProperties();
                    foreach (System.Net.NetworkInformation.UnicastIPAddressInformation addrInfo
                        in ipProp.UnicastAddresses)
                    {
                        Console.WriteLine(addrInfo.Address.ToString());
                    }
                  
                    //IPゲートウェイ
                    foreach (System.Net.NetworkInformation.GatewayIPAddressInformation addrInfo
                        in ipProp.GatewayAddresses)
                    {
                        Console.WriteLine(addrInfo.Address.ToString());
                    }

                    //物理アドレス
                    System.Net.NetworkInformation.PhysicalAddress physicalAddress = ni.GetPhysicalAddress();
                    Console.WriteLine(physicalAddress.ToString());

                    // The first up interface in enumeration order supplies the result, in
                    // PhysicalAddress.ToString form, which is hex digits without separators.
                    if (ret == ""){
                        ret = physicalAddress.ToString();
                    }


                }
            }
            
            return ret;
        }
        
        /// <summary>
        /// 前回スキャン日時を取得
        /// </summary>
        /// <returns>
        /// "2016/01/01 11:00:00"
        /// </returns>
        public static DateTime GetLastScanDateTime()
        {
            // With no scan reports, the first InstallVersions entry's install date is used, so at
            // least one entry with a parseable date must exist.
            var m = StoreDataManager.Instance();

            // 前回スキャン日時がない場合(有効化から1度もスキャンしていない場合)の処理
            if (m.ScanReports.Count == 0)
            {
                // 初回スキャン日時は有効化日
                return DateTime.Parse(m.InstallVersions[0].InstallDate);
            }

            // Otherwise the scanDate of the first scan report is parsed.
            return DateTime.Parse(m.ScanReports[0].scanDate);
        }
        
        /// <summary>
        /// メイン画面に表示するメッセージを取得
        /// </summary>
        /// <returns></returns>
        public static string GetMainMessage()
        {
            var model = StoreDataManager.Instance();

            // 接続されていない
            if (!IsOnLine())
            {
                // Being offline stops here only for unlimited or unactivated installs. An
                // activated limited license falls through to the checks below.
                if (JConst.Env.UnlimitedLicense || !IsActivated() ) {
                    return "サーバと接続されていません。";
                }
            }

            // アクティベートされていない
            if (!IsActivated()){
                return "ご利用にはアクティベーションが必要です。";
            }

            if (!JConst.Env.UnlimitedLicense)
            { 
                // Expiry is checked before the remaining days, so remainDays below is never
                // negative.
                if (IsInvalidActivate()){
                    return "ライセンスの有効期限が切れています。";
                }

                var remainDays = RemainDays();
                // Warns on exactly 30 days and then on every day from 10 down to 0. For example, 5
                // days left gives the 5-day message.
                if (remainDays == 30) {
                    return "高速化失効まで残り" + remainDays.ToString() + "日となりました。";
                }
                else if(remainDays < 11){
                    return "高速化失効まで残り" + remainDays.ToString() + "日となりました。";
                }
            }

            // 日時スキャンしていない
            TimeSpan ts = DateTime.Now - JUtil.GetLastScanDateTime();
            int day = ts.Days;
            // With Schedule 0 the reminder shows only when 3, 7 or more than 30 whole days have
            // passed since the last scan, or since install if there was none.
            if (model.ScanSettings.Schedule == 0 && (day == 3 || day == 7 || day > 30)){
                return day.ToString() + "日間スキャンを実行しておりません！";
            }

            // With no reports there is no scan date to show, so a plain reminder is returned.
            if (model.ScanReports.Count == 0){
                return "スキャンを実行しておりません！";
            }

            // 無制限ライセンス
            if (JConst.Env.UnlimitedLicense) {
                return "最終スキャンは" + DateTime.Parse(model.ScanReports[0].scanDate).ToString("MM月dd日HH時mm分") + "に行いました。";
            }

            // ランダムに表示メッセージを選択
            Random r = new Random();
            // Next(512) returns 0 to 511, so t is 0 or 1. This picks at random between the
            // last-scan message and the license-expiry message.
            int t = r.Next(512) % 2;

            switch (t)
            {
                case 0:
                    return "最終スキャンは" + DateTime.Parse(model.ScanReports[0].scanDate).ToString("MM月dd日HH時mm分") + "に行いました。";
                case 1:
                    return "ライセンス有効期限は" + DateTime.Parse(model.License.ExpireDate).ToString("yyyy年MM月dd日") + "です。";
                default:
                    // NOP
                    break;
            }


            return "";
        }

        /// <summary>
        /// ログオンユーザ名を取得
        /// </summary>
        /// <returns></returns>
        public static string GetLogonUserName()
        {
            string userName = null;
            try
            {
                using (System.Management.ManagementObjectSearcher mo = new ManagementObjectSearcher(@"root\CIMV2", "SELECT UserName FROM Win32_ComputerSystem"))
                using (ManagementObjectCollection results = mo.Get())
                foreach (ManagementBaseObject o in results)
                {
                    userName = ((ManagementObject)o)["UserName"].ToString();
                    userName = userName.Substring(userName.LastIndexOf('\\') + 1);
                }
            }
            catch (Exception)
            {
                // NOP
            }

            // Null when the query fails or returns no rows, because every exception is swallowed.
            return userName;
        }

        /// <summary>
        /// 指定されたアプリケーションを起動処理に登録
        /// </summary>
        /// <param name="appPath"></param>
        /// <param name="user"></param>
        public static void SetCurrentVersionRun(string appPath, string user = null)
        {
            var sch = new JTaskScheduler();
            // Registers a scheduler task named after the app namespace. RemoveBootRunTask deletes
            // the task under that same name, so the two must use the same value.
            sch.RegisterExecTask(JConst.Env.App.Namespace, appPath, user);
        }

        /// <summary>
        /// 起動時実行スケジュールタスク登録解除
        /// </summary>
        public static void RemoveBootRunTask()
        {
            var sch = new JTaskScheduler();
            sch.RemoveTask(JConst.Env.App.Namespace);
        }

        /// <summary>
        /// Settingsのマイグレーション
        /// </summary>
        public static void SettingUpgrade()
        {
            // Runs only while the stored u flag is false. Upgrade pulls values from the previous
            // version's settings, and u is then saved as true so later calls skip the migration.
            if (!Jet.Properties.Settings.Default.u)
            {
                Jet.Properties.Settings.Default.Upgrade();
                Jet.Properties.Settings.Default.u = true;
                Jet.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// 初回起動を示す
        /// </summary>
        /// <returns></returns>
        public static bool IsFirstLaunch()
        {
            JUtil.SettingUpgrade();
            // Returns the stored flag and then saves it as false, so only the first call after the
            // flag is set can return true.
            var flag = Jet.Properties.Settings.Default.f;
            Jet.Properties.Settings.Default.f = false;
            Jet.Properties.Settings.Default.Save();

            return flag;
        }

        /// <summary>
        /// 次回スキャン日時を返却
        /// </summary>
        /// <returns></returns>
        public static string GetNextScanDate(){
            var m = StoreDataManager.Instance();
            return GetNextScanDate(DateTime.Now, m.ScanSettings);
        }

        /// <summary>
        /// 次回スキャン日時を返却
        /// </summary>
        /// <returns></returns>
        public static string GetNextScanDate(DateTime baseDate, SDScanSettings setting){
            

            // This value is replaced below with today at the scheduled time. That value is
            // returned unchanged for any Schedule other than 1, 2 or 3.
            DateTime rate = DateTime.Now;

            int h = setting.ScheduleHour;
            int m = setting.ScheduleMinute;
            DateTime nrate = new DateTime(baseDate.Year, baseDate.Month, baseDate.Day, h, m, 0);
            TimeSpan t;
            int day = setting.ScheduleDay;

            rate = nrate; // 戻り値

            switch (setting.Schedule)
            {
                // Monthly: the scheduled day is clamped for short months, and if that moment is
                // not after baseDate the next month is used. The next month is clamped again from
                // the original day, so day 31 gives Apr 30 and then May 31.
                case 1:
                    // 1= 毎月
                    nrate = JUtil.GetDateTime(baseDate.Year, baseDate.Month, day, h, m, 0);
                    t = nrate - baseDate;
                    if (t.TotalSeconds <= 0){
                        nrate = nrate.AddMonths(1);
                        nrate = JUtil.GetDateTime(nrate.Year, nrate.Month, day, h, m, 0);
                    }
                    
                    rate = nrate;
                    break;

                // Weekly: moves to ScheduleWeekDay within baseDate's Sunday-based week, then adds
                // a week if that moment is not in the future. On a Wednesday with ScheduleWeekDay
                // 1 it first lands on the Monday two days back, then moves to the next Monday.
                case 2:
                    // 2= 毎週
                    nrate = nrate.AddDays(setting.ScheduleWeekDay - (int)baseDate.DayOfWeek);
                    t = nrate - baseDate;
                    if (t.TotalSeconds <= 0){
                        nrate = nrate.AddDays(7);
                    }

                    rate = nrate;
                    break;

                // Daily: today at the scheduled time, or tomorrow if that time has passed. A base
                // of 2016-03-10 12:00 with a 10:00 schedule gives 201603111000.
                case 3:
                    // 3= 毎日
                    t = nrate - baseDate;
                    if (t.TotalSeconds <= 0){
                        nrate = nrate.AddDays(1);
                    }

                    rate = nrate;
                    break;
            } // switch


            // Formatted as year, month, day, hour and minute with no separators.
            return rate.ToString("yyyyMMddHHmm");
        }

        /// <summary>
        /// 日付補正された時間を返す
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="Month"></param>
        /// <param name="Day"></param>
        /// <param name="Hour"></param>
        /// <param name="Minute"></param>
        /// <param name="Sec"></param>
        /// <returns></returns>
        public static DateTime GetDateTime(Int32 Year, Int32 Month, Int32 Day, Int32 Hour, Int32 Minute, Int32 Sec)
        {
            // 2月で29日以上が指定された場合
            if (Day >= 29 && Month == 2)
            {
                // うるう年の場合
                if (Year % 4 == 0)
                {
                    // Gregorian leap rule: divisible by 4 and not by 100, unless divisible by 400.
                    // So 2000 gives Feb 29 and 2100 gives Feb 28.
                    if (!(Year % 100 == 0) || Year % 400 == 0)
                    {
                        return new DateTime(Year, Month, 29, Hour, Minute, Sec);
                    }
                }

                return new DateTime(Year, Month, 28, Hour, Minute, Sec);
            }
            // 皆さんが知っている小の月
            else if (Day == 31 && (Month == 4 || Month == 6 || Month == 9 || Month == 11))
            {
                // Day 31 in a 30-day month becomes 30. Every other day is passed through unchanged
                // to the DateTime constructor.
                return new DateTime(Year, Month, 30, Hour, Minute, Sec);
            }
            else
            {
                // 月の日付がある月はそのまま返す
                return new DateTime(Year, Month, Day, Hour, Minute, Sec);
            }
        }

        /// <summary>
        /// APIコール用ユーザエージェント文字列
        /// </summary>
        /// <returns></returns>
        public static string ApiUserAgent()
        {
            // Produces "<app name> Client Version:x.y.z" using the same three-part version as
            // getAppVersion.
            return string.Format("{0} Client Version:{1}", JConst.Env.App.Name, getAppVersion());
        }

        /// <summary>
        /// ダウンロードフォルダを返す
        /// </summary>
        /// <returns></returns>
        public static string DownloadFilePath(string directory, string version)
        {
            // The directory is prefixed as given, so it must end with a separator. Version 1.2.3
            // becomes the file name <NameLow>-1_2_3.msi.
            return string.Format("{0}{1}-{2}.msi", directory, JConst.Env.App.NameLow, version.Replace('.', '_'));
        }
        
        /// <summary>
        /// 先頭文字大文字
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string UCFirst(string val)
        {
            // Empty and one-character strings are simply upper-cased. Longer strings get the first
            // letter upper-cased and the rest lower-cased, so hELLO becomes Hello.
            if (val.Length <= 1){
                return val.ToUpper();
            }
            
            return val.ToUpper().Substring(0, 1) + val.ToLower().Substring(1);
        }
        


    }

}
