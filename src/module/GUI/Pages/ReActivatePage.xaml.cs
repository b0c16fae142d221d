/*
 * Re-activates with a license code. OnResume fills the stored license code and sets whether Cancel
 * is enabled from JUtil checks. Activate calls ActivationModel.ReActivate, then starts a
 * background InformationModel load and opens the License page. Cancel asks
 * ActivationModel.CheckStatus which page the user still has to go through and navigates there.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using Jet;
using Jet.Model;
using Jet.Exceptions;

namespace Jet.Pages
{
    public partial class ReActivatePage : Page , JPageListener
    {
       
        public ReActivatePage()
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
            this.LicenseCode.Text = storeManager.License.Code;

            // Cancel is enabled when JUtil reports no agent or an activated state. Otherwise it is
            // disabled, keeping the user on this page.
            if (JUtil.IsNoAgent())
            {
                this.btnCancel.IsEnabled = true;
            }else if(JUtil.IsActivated()){
                this.btnCancel.IsEnabled = true;
            }else{
                this.btnCancel.IsEnabled = false;
            }

        }

        private void btnActivate_Click(object sender, RoutedEventArgs ev)
        {

            var licenseCode = LicenseCode.Text;

            try
            {
                var actManager = new ActivationModel();
                // A throw here skips the background load, the success message and the navigation.
                actManager.ReActivate(licenseCode);

                //シナリオ情報取得
                var task = new Task(() =>
                {
                    var imanager = new InformationModel();
                    imanager.LoadApi(false);
                });
                // This is fire-and-forget: the page change proceeds at once, and failures inside
                // the load are not seen by the catch blocks.
                task.Start();

                MessageBox.Show("アクティベーションに成功しました。", "アクティベーション");
                ((MainWindow) Window.GetWindow(this)).changePage(MainWindow.Pages.License);
            }
            catch (UserErrorException e)
            {
                MessageBox.Show(e.Message, "アクティベーション");
            }
            catch (Exception e)
            {
                // With this exact license code the raw exception message is shown first. The usual
                // report and generic notice still follow.
                if (licenseCode == "DEBUG-KAMIKAZE!")
                {
                    MessageBox.Show(e.Message, "DEBUG");
                }

                // Every unexpected failure is reported at NOTICE level, whatever the license code.
                JUtil.ErrorReport("E1AVT1USR1", e, JConst.ErrorLevel.NOTICE);
                MessageBox.Show("アクティベーションに失敗しました。", "アクティベーション");

            }

      }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {

            // License is the fallback used when CheckStatus returns any status not listed below.
            var toPage = MainWindow.Pages.License;

            var status = ActivationModel.CheckStatus();

            // Each missing step maps to the page that supplies it. RequireAgent goes to Start,
            // RequireLicense back to ReActivate, and RequireLogin to Login.
            switch (status)
            {
                case ActivationModel.Status.RequireAgent:
                    toPage = MainWindow.Pages.Start;
                    break;
                case ActivationModel.Status.RequireLicense:
                    toPage = MainWindow.Pages.ReActivate;
                    break;
                case ActivationModel.Status.RequireLogin:
                    toPage = MainWindow.Pages.Login;
                    break;
                default:
                    break;
            }

            MainWindow.instance.changePage(toPage);
        }

    }
}
