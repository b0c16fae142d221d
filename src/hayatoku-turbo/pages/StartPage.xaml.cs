using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Jet.Exceptions;

namespace Jet.Pages
{
    /// <summary>
    /// 開始ページ
    /// </summary>
    public partial class StartPage : Page, JPageListener
    {
        public StartPage()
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
        /// 代理店ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAgent_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.instance.changePage(MainWindow.Pages.AuthAgent);
        }
        
        /// <summary>
        /// 個人ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUser_Click(object sender, RoutedEventArgs e)
        {
            // ※Loginページへ
            MainWindow.instance.changePage(MainWindow.Pages.ReActivate);
            
        }

        
    }
}
