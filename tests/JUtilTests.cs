/*
 * Checks JUtil helpers against fixed inputs: next scan times for monthly, weekly and daily
 * schedules, the activation flags and remaining days taken from the stored license, the main
 * screen message for each state, and debug output reaching Trace listeners. Tests that touch
 * stored data begin with TestEnv.Reset, which also restores AuthType and UnlimitedLicense.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Jet.Properties;
using Jet.StoreDataEntityies;
using Xunit;

namespace Jet.Tests
{
    public class JUtilTests
    {
        /// <summary>
        /// With Schedule 1, day 31 is clamped to the month's last day: the 30th in a 30-day month,
        /// and the 29th or 28th in February. Once that day's 10:00 has passed, the following month
        /// is used.
        /// </summary>
        [Theory]
        // 毎月: 30日の月の31日、うるう年と平年の2月、時刻の前後
        [InlineData(1, "2026-04-10 09:00", 31, 0, "202604301000")]
        [InlineData(1, "2028-02-01 09:00", 31, 0, "202802291000")]
        [InlineData(1, "2027-02-01 09:00", 29, 0, "202702281000")]
        [InlineData(1, "2026-04-30 11:00", 31, 0, "202605311000")]
        // 毎週 (2026-12-16 は水曜日)
        [InlineData(2, "2026-12-16 09:00", 1, 1, "202612211000")]
        [InlineData(2, "2026-12-16 09:00", 1, 3, "202612161000")]
        [InlineData(2, "2026-12-16 11:00", 1, 3, "202612231000")]
        // 毎日
        [InlineData(3, "2026-12-31 09:00", 1, 0, "202612311000")]
        [InlineData(3, "2026-12-31 10:00", 1, 0, "202701011000")]
        public void GetNextScanDate(int schedule, string baseDate, int day, int weekDay, string expected)
        {
            // Every case fires at 10:00, so a 09:00 base can still land on the base day while an
            // 11:00 base cannot. In the weekly cases, 3 gives the Wednesday base day and 1 the
            // following Monday, as in DayOfWeek numbering.
            var setting = new SDScanSettings() { Schedule = schedule, ScheduleDay = day, ScheduleWeekDay = weekDay, ScheduleHour = 10, ScheduleMinute = 0 };
            // Parsing with InvariantCulture keeps the inputs independent of the machine's locale.
            var b = DateTime.ParseExact(baseDate, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

            // The result is a yyyyMMddHHmm string.
            Assert.Equal(expected, JUtil.GetNextScanDate(b, setting));
        }

        [Fact]
        public void ActivationStateFollowsTheStoredLicense()
        {
            var m = TestEnv.Reset();
            Assert.False(JUtil.IsActivated());

            m.License = new SDLicense() { Code = "LC-1", ExpireDate = DateTime.Today.AddDays(20).ToString("yyyy-MM-dd") };
            Assert.True(JUtil.IsValidActivate());
            // An expiry 20 days after today gives exactly 20 remaining days.
            Assert.Equal(20, JUtil.RemainDays());

            m.License = new SDLicense() { Code = "LC-1", ExpireDate = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") };
            // An expired license still counts as activated but not as valid.
            Assert.True(JUtil.IsActivated());
            Assert.False(JUtil.IsValidActivate());

            // A code without an expiry date is not activated, yet UnlimitedLicense then makes
            // IsValidActivate true.
            m.License = new SDLicense() { Code = "LC-1" };
            Assert.False(JUtil.IsActivated());
            Settings.Default["UnlimitedLicense"] = true;
            Assert.True(JUtil.IsValidActivate());
        }

        [Fact]
        public void GetMainMessageBranches()
        {
            var m = TestEnv.Reset();
            m.InstallVersions.Add(new SDInstallVersion() { Version = "1.0.0", InstallDate = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss") });
            // With one install recorded and no license, the expected text depends on whether the
            // server can be reached.
            Assert.Equal(JUtil.IsOnLine() ? "ご利用にはアクティベーションが必要です。" : "サーバと接続されていません。", JUtil.GetMainMessage());

            m.License = new SDLicense() { Code = "LC-1", ExpireDate = DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd") };
            Assert.Equal("ライセンスの有効期限が切れています。", JUtil.GetMainMessage());

            m.License = new SDLicense() { Code = "LC-1", ExpireDate = DateTime.Today.AddDays(5).ToString("yyyy-MM-dd") };
            // Five days left gives the countdown message. At 100 days the countdown is skipped and
            // the scan state is reported.
            Assert.Equal("高速化失効まで残り5日となりました。", JUtil.GetMainMessage());

            m.License = new SDLicense() { Code = "LC-1", ExpireDate = DateTime.Today.AddDays(100).ToString("yyyy-MM-dd") };
            Assert.Equal("スキャンを実行しておりません！", JUtil.GetMainMessage());

            Settings.Default["UnlimitedLicense"] = true;
            m.InsertScanReport(new SDScanReport() { scanDate = "2026-12-01 09:30:00" });
            // The last-scan text is checked only when online, because the message also depends on
            // the connection.
            if (JUtil.IsOnLine())
            {
                Assert.Equal("最終スキャンは12月01日09時30分に行いました。", JUtil.GetMainMessage());
            }
        }

        [Fact]
        public void DebugWritesToTheTraceListeners()
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try
            {
                JUtil.debug("デバッグ出力");
                // Flush moves any buffered output into the writer before it is read.
                listener.Flush();
                Assert.Contains("デバッグ出力", writer.ToString());
            }
            finally
            {
                // The listener is removed in finally so later tests do not keep writing into this
                // StringWriter.
                Trace.Listeners.Remove(listener);
            }
        }
    }
}
