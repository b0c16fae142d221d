/*
 * Edits the scan schedule, auto-update and scan-area settings. OnResume copies the stored
 * SDScanSettings into the combo and check boxes. Saving builds a fresh settings object from the
 * controls, stores it, then recomputes and shows the next scan time. Each combo box's
 * SelectedIndex is the stored value, so the item order filled in the constructor is part of the
 * stored format.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Jet.StoreDataEntityies;

namespace Jet.Pages
{
    public partial class SettingPage : Page, JPageListener
    {
        public SettingPage()
        {
            InitializeComponent();

            // 選択肢（SelectedIndex がそのまま設定値。日のみ +1）
            foreach (var s in new string[] { "なし", "毎月", "毎週", "毎日" })
            {
                cmbSchedule.Items.Add(s);
            }
            foreach (var c in "日月火水木金土")
            {
                cmbWeekDay.Items.Add(c + "曜日");
            }
            // One loop fills three lists: days 1–31 at indices 0–30, hours 0–23 and minutes 00–59.
            // For example, cmbDay index 4 reads "5日".
            for (int i = 0; i < 60; i++)
            {
                if (i < 31) { cmbDay.Items.Add((i + 1) + "日"); }
                if (i < 24) { cmbHour.Items.Add(i + "時"); }
                cmbMinute.Items.Add(i.ToString("00") + "分");
            }
        }

        public void OnCreate()
        {
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
            var storeManager = StoreDataManager.Instance();
            var settings = storeManager.ScanSettings;

            cmbSchedule.SelectedIndex = settings.Schedule;
            // A stored day of 1 selects index 0. A stored 0 gives -1, which leaves nothing
            // selected.
            cmbDay.SelectedIndex = settings.ScheduleDay - 1;
            cmbWeekDay.SelectedIndex = settings.ScheduleWeekDay;
            cmbHour.SelectedIndex = settings.ScheduleHour;
            cmbMinute.SelectedIndex = settings.ScheduleMinute;
            chkAutoUpdate.IsChecked = (settings.AutoUpdate == 1);
            // For example, a stored 5 (1|4) checks temp files and recent files but not internet
            // cache.
            chkTempFiles.IsChecked = (settings.ProcessMenues & 1) != 0;
            chkInternetCache.IsChecked = (settings.ProcessMenues & 2) != 0;
            chkRecentFiles.IsChecked = (settings.ProcessMenues & 4) != 0;

            ShowNextScan(settings.Schedule, storeManager.NextScanYMD);
        }

        private void btnSave_Click(object sender, RoutedEventArgs ev)
        {
            try
            {
                var storeManager = StoreDataManager.Instance();
                // スキャン対象 (1 一時ファイル, 2 インターネットキャッシュ, 4 最近使ったファイルの履歴)
                long menues = 0;
                if (chkTempFiles.IsChecked == true) { menues |= 1; }
                if (chkInternetCache.IsChecked == true) { menues |= 2; }
                if (chkRecentFiles.IsChecked == true) { menues |= 4; }

                // The new object replaces the stored one wholesale, so any field not set here
                // returns to its default.
                var settings = new SDScanSettings();
                settings.Schedule = cmbSchedule.SelectedIndex;
                settings.ScheduleDay = cmbDay.SelectedIndex + 1;
                settings.ScheduleWeekDay = cmbWeekDay.SelectedIndex;
                settings.ScheduleHour = cmbHour.SelectedIndex;
                settings.ScheduleMinute = cmbMinute.SelectedIndex;
                settings.AutoUpdate = (chkAutoUpdate.IsChecked == true) ? 1 : 0;
                settings.ProcessMenues = menues;

                storeManager.ScanSettings = settings;
                storeManager.NextScanYMD = JUtil.GetNextScanDate();

                ShowNextScan(settings.Schedule, storeManager.NextScanYMD);
                MessageBox.Show("設定を保存しました。", "設定");
            }
            catch (Exception e)
            {
                // Any failure, whether in storing or in computing the next date, is reported at
                // NOTICE level. The user sees only a generic message.
                JUtil.ErrorReport("E0SET0ANY1", e, JConst.ErrorLevel.NOTICE);
                MessageBox.Show("設定の保存に失敗しました。", "設定");
            }
        }

        /// <summary>
        /// Schedule 0 shows "none". Otherwise a twelve-digit yyyyMMddHHmm stamp is shown with
        /// Japanese date and time units, and text that does not parse, including empty text, is
        /// shown unchanged.
        /// </summary>
        private void ShowNextScan(int schedule, string ymd)
        {
            DateTime next;
            if (schedule == 0)
            {
                nextScan.text = "なし";
            }
            else if (DateTime.TryParseExact(ymd, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out next))
            {
                nextScan.text = next.ToString("yyyy年MM月dd日 HH時mm分");
            }
            else
            {
                nextScan.text = ymd;
            }
        }
    }
}
