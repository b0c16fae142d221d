/*
 * Rebuilds the dashboard from StoreDataManager each time the page resumes. Information entries go
 * into infoArea, and up to JConst.SCAN_REPORT_LIMIT scan reports go into report controls looked up
 * by name. The newest install version and its install date fill the version fields. The
 * information and report sections each show a placeholder when their store list is empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Jet;
using Jet.StoreDataEntityies;

namespace Jet.Pages
{
    public partial class DashboardPage : Page , JPageListener
    {
       
        public DashboardPage()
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
            var storeManager = StoreDataManager.Instance();

            //information
            var informations = storeManager.Informations;
            if (informations.Count == 0)
            {
                this.noInfo.Visibility = Visibility.Visible;
            }
            else
            {
                this.noInfo.Visibility = Visibility.Collapsed;
                // The area is cleared before lines are added, so repeated resumes don't append the
                // same entries again.
                this.infoArea.clear();
                foreach (SDInformation info in informations)
                {
                    this.infoArea.addLine(info.Title + System.Environment.NewLine + info.Body);
                }

            }

            //latestReport
            var reports = storeManager.ScanReports;
            if (reports.Count == 0)
            {
                this.reportMessageNoScaned.Visibility = Visibility.Visible;

            }
            else
            {
                this.reportMessageNoScaned.Visibility = Visibility.Collapsed;
            }

            // Controls are named reportMessage0, reportMessage1 and so on. An index with no
            // matching control returns null and is skipped. A matching control of another type
            // would make the cast throw.
            for (int i = 0; i < JConst.SCAN_REPORT_LIMIT; i++)
            {
                var rm = (JTitledParagraph)this.FindName("reportMessage" + i.ToString());
                if (rm != null)
                {
                    // This shows report i only when it exists. For example, with two reports,
                    // reportMessage0 and reportMessage1 are filled, and from index 2 on Count - 1
                    // = 1 < i, so those controls are collapsed.
                    if (reports.Count -1 < i)
                    {
                        rm.Visibility = Visibility.Collapsed;

                    }
                    else
                    {
                        rm.Visibility = Visibility.Visible;
                        rm.text = reports[i].scanMessage;
                        // Only the first 16 characters of scanDate are used as the title, so each
                        // scanDate must be at least that long or Substring throws.
                        rm.title = reports[i].scanDate.Substring(0, 16);
                    }
                }
            }

            //Version
            var installVersions = storeManager.InstallVersions;
            // The last element is treated as the current install, so InstallVersions must hold at
            // least one entry here.
            var lastInsertionVersion = installVersions[installVersions.Count - 1];
            this.currentVersion.text = lastInsertionVersion.Version;
            this.lastUpdate.text = lastInsertionVersion.InstallDate;


        }

    }
}
