/*
 * Checks how StoreDataManager saves to Settings.Default.d. Saved data must not show the license
 * code in plain text but must reload intact. Plain JSON in that setting must still load.
 * InsertScanReport must keep reports newest first within its limit.
 */
using System;
using Jet.Properties;
using Jet.StoreDataEntityies;
using Xunit;

namespace Jet.Tests
{
    public class StoreDataTests
    {
        [Fact]
        public void SavedDataIsEncryptedAndComesBackFromAFreshLoad()
        {
            var m = TestEnv.Reset();
            m.License = new SDLicense() { Code = "LC-001", ExpireDate = "2030-01-01" };

            // The raw setting must not contain the code, yet a fresh load must restore it.
            Assert.DoesNotContain("LC-001", Settings.Default.d);
            Assert.Equal("LC-001", TestEnv.Reload().License.Code);
        }

        [Fact]
        public void PlainJsonStillLoads()
        {
            TestEnv.Reset();
            // Unencoded JSON written straight into the setting is still read on reload.
            Settings.Default.d = "{\"Agent\":{\"Code\":\"AG-1\",\"Email\":\"\",\"Name\":\"\",\"Status\":1,\"Tel\":\"\"},\"NextScanYMD\":\"202701011000\"}";

            var m = TestEnv.Reload();

            Assert.Equal("AG-1", m.Agent.Code);
            Assert.Equal("202701011000", m.NextScanYMD);
        }

        [Fact]
        public void InsertScanReportKeepsTheNewestFirstAndTrimsTheOldest()
        {
            var m = TestEnv.Reset();
            for (int i = 1; i <= 6; i++)
            {
                // Reports for days 1 to 6 are inserted in order with limit 3, so each new report
                // goes to index 0.
                m.InsertScanReport(new SDScanReport() { scanDate = "2026-12-0" + i + " 10:00:00" }, 3);
            }

            var reports = TestEnv.Reload().ScanReports;
            // ループは lastIndex + 1 件を残す
            Assert.Equal(4, reports.Count);
            Assert.Equal("2026-12-06 10:00:00", reports[0].scanDate);
            Assert.Equal("2026-12-03 10:00:00", reports[3].scanDate);
        }
    }
}
