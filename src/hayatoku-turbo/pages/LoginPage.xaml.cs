/*
 * Activation page. Its register button checks the entered login ID and password together with
 * agent credentials from the environment configuration. On success it starts a background load of
 * information data and moves the main window to the license page. The page lifecycle callbacks do
 * nothing. User errors are shown as they are, and any other failure is sent as an error report
 * with a generic message.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Jet.Exceptions;

namespace Jet.Pages
{
    /// <summary>
    /// ログイン
    /// </summary>
    public partial class LoginPage : Page, JPageListener
    {
        public LoginPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void OnCreate()
        {
            // NOP		
        }

        /// <summary>
        /// 一時停止時
        /// </summary>
        public void OnPause()
        {
            // NOP
        }

        /// <summary>
        /// OnCreateのあと常に通ります
        /// </summary>
        public void OnResume()
        {

            // NOP
        }

        /// <summary>
        /// 登録ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        private void btnRegister_Click(object sender, RoutedEventArgs ev)
        {
            try
            {
                var m = new Model.ActivationModel();
                var id = LoginId.Text;
                var p = Password.Password;
                var c = JConst.Env.AgentCd;
                var a = JConst.Env.AgentPassword;

                // If authentication throws, every following step is skipped, so the information
                // load never starts and the page does not change.
                m.AuthAgentWithLogin(c, a, id, p);

                // 情報取得
                var task = new Task(() => {
                    var mm = new Model.InformationModel();
                    mm.LoadApi(false);
                });
                // The task is started and not awaited. A failure inside LoadApi never reaches the
                // catch blocks below, and the success dialog can appear before the load finishes.
                task.Start();


                MessageBox.Show("アクティベーションに成功しました。", "アクティベーション");
                MainWindow w = (MainWindow)Window.GetWindow(this);
                w.changePage(MainWindow.Pages.License);

            }
            catch (UserErrorException e)
            {
                MessageBox.Show(e.Message, "アクティベーション");
            }
            catch (Exception e)
            {
                JUtil.ErrorReport("E1AVT1AGN1", e, JConst.ErrorLevel.NOTICE);
                MessageBox.Show("アクティベーションに失敗しました。", "アクティベーション");
            }

        }


    }
}
