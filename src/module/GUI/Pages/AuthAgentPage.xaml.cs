/*
 * Registers an agent for this installation. OnResume fills the agent code from the agent held by
 * StoreDataManager. The activate button sends the code, password and customer details to
 * ActivationModel.AuthAgent. On success it starts a background InformationModel load, shows a
 * success message and moves to the License page. User errors are shown directly, and other
 * failures are also sent to JUtil.ErrorReport.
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
    public partial class AuthAgentPage : Page , JPageListener
    {
       
        public AuthAgentPage()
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
            // This runs on every resume, so the field always shows the agent currently held in the
            // store.
            var storeManager = StoreDataManager.Instance();

           
            this.AgentCode.Text = storeManager.Agent.Code;

        }

        private void btnActibate_Click(object sender, RoutedEventArgs eventarg)
        {
            // Inputs are read before the try, so the catch blocks can still test name.
            var code = AgentCode.Text;
            var pass = Password.Password;
            var name = CustomerName.Text;
            var officeName = CustomerOfficeName.Text;
            var address = CustomerAddress.Text;
            var tel = CustomerTel.Text;

            try
            {
                var actManager = new ActivationModel();
                // If AuthAgent throws, nothing after it runs: no background load starts and the
                // page stays where it is.
                actManager.AuthAgent(code, pass, name, officeName, address, tel);

                //シナリオ情報取得
                var task = new Task(() =>
                {
                    var imanager = new InformationModel();
                    imanager.LoadApi(false);
                });
                // The task is started but never awaited, so the message box and page change don't
                // wait for the load. Exceptions thrown inside the task never reach the catch
                // blocks below.
                task.Start();

                MessageBox.Show("アクティベーションに成功しました。", "アクティベーション");
                ((MainWindow) Window.GetWindow(this)).changePage(MainWindow.Pages.License);
            }
            catch (UserErrorException e)
            {
                if (name == "DEBUG_KAMIKAZE")
                {
                    MessageBox.Show(e.Message, "アクティベーション");
                }
                else
                {
                    MessageBox.Show(e.Message, "アクティベーション");
                }
            }
            catch (Exception e)
            {
                if (name == "DEBUG_KAMIKAZE")
                {
                    MessageBox.Show(e.Message, "アクティベーション");
                }else{
                    // Unexpected failures are reported at NOTICE level under this page's error
                    // code before the generic failure notice appears.
                    JUtil.ErrorReport("E1AVT1AGN1", e, JConst.ErrorLevel.NOTICE);
                    MessageBox.Show("アクティベーションに失敗しました。", "アクティベーション");
                }

            }

      }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel goes back to the Start page through the shared MainWindow instance.
            MainWindow.instance.changePage(MainWindow.Pages.Start);
        }

  }
}
