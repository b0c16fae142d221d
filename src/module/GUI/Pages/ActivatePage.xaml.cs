/*
 * Collects customer details for activation. The activate button creates an ActivationModel, reads
 * the email, name, address and phone fields, shows a success message and switches the hosting
 * MainWindow to the License page. Errors do not move the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Jet;
using Jet.Model;
using Jet.Exceptions;

namespace Jet.Pages
{
    public partial class ActivatePage : Page , JPageListener
    {
       
        public ActivatePage()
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
        }

        private void btnActivate_Click(object sender, RoutedEventArgs ev)
        {

            try
            {
                // Everything from here to the page change sits in one try, so any throw skips both
                // the success message and the navigation.
                var actManager = new ActivationModel();
                var email = CustomerEmail.Text;
                var name = CustomerName.Text;
                var address = CustomerAddress.Text;
                var tel = CustomerTel.Text;

                MessageBox.Show("アクティベーションに成功しました。","アクティベーション");
                ((MainWindow) Window.GetWindow(this)).changePage(MainWindow.Pages.License);
            }
            catch (UserErrorException e)
            {
                // A UserErrorException carries text meant for the user, so its message is shown as
                // is.
                MessageBox.Show(e.Message, "アクティベーション");
            }
            catch (Exception e)
            {
                // Any other failure has its message passed to JUtil.debug, and the user sees only
                // a generic failure notice.
                JUtil.debug(e.Message);
                MessageBox.Show("アクティベーションに失敗しました。", "アクティベーション");

            }

      }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {

        }

    }
}
