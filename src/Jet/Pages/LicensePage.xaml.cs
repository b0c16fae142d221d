/*
 * Shows the current license state on a WPF page and lets the user go to reactivation or cancel the
 * license or login. OnResume runs when the page is loaded. It reads the license and agent data
 * from StoreDataManager and switches grid rows and areas between a login-based layout and a
 * license-code layout. The three buttons are wired in Connect as the markup loads. The update
 * button moves MainWindow to the ReActivate page. The release and logout buttons share one
 * confirm-and-inactivate routine, which ends by picking the next page from ActivationModel's
 * status.
 */
#pragma warning disable 1591

namespace Jet.Pages {
    
    
    /// <summary>
    /// LicensePage
    /// </summary>
    public class LicensePage : System.Windows.Controls.Page, JPageListener, System.Windows.Markup.IComponentConnector {
        
        
        #line 13 "..\..\..\Pages\LicensePage.xaml"
        /// <summary>
        /// Status message area; OnResume clears it and then adds one line each time the page is
        /// shown.
        /// </summary>
        internal JSubject infoArea;
        
        #line default
        #line hidden
        
        
        #line 28 "..\..\..\Pages\LicensePage.xaml"
        internal JSubject licenseArea;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\Pages\LicensePage.xaml"
        /// <summary>
        /// These three rows are used as show/hide switches: OnResume sets a height of 0 to collapse
        /// a row and Auto to show it, depending on the auth type.
        /// </summary>
        internal System.Windows.Controls.RowDefinition loginIdRow;
        
        #line default
        #line hidden
        
        
        #line 32 "..\..\..\Pages\LicensePage.xaml"
        internal System.Windows.Controls.RowDefinition licenseRow;
        
        #line default
        #line hidden
        
        
        #line 34 "..\..\..\Pages\LicensePage.xaml"
        internal System.Windows.Controls.RowDefinition expireRow;
        
        #line default
        #line hidden
        
        
        #line 37 "..\..\..\Pages\LicensePage.xaml"
        /// <summary>
        /// Filled only in the login layout.
        /// </summary>
        internal System.Windows.Controls.TextBlock LisenseLoginId;
        
        #line default
        #line hidden
        
        
        #line 40 "..\..\..\Pages\LicensePage.xaml"
        internal System.Windows.Controls.TextBlock LisenseCode;
        
        #line default
        #line hidden
        
        
        #line 43 "..\..\..\Pages\LicensePage.xaml"
        /// <summary>
        /// Filled only in the license-code layout, from the first ten characters of the expiry
        /// date.
        /// </summary>
        internal System.Windows.Controls.TextBlock LisenseExpire;
        
        #line default
        #line hidden
        
        
        #line 48 "..\..\..\Pages\LicensePage.xaml"
        internal JSubject reactivateArea;
        
        #line default
        #line hidden
        
        
        #line 50 "..\..\..\Pages\LicensePage.xaml"
        /// <summary>
        /// Hidden, together with reactivateArea, when the login auth type is active.
        /// </summary>
        internal System.Windows.Controls.Grid reactivateGrid;
        
        #line default
        #line hidden
        
        
        #line 52 "..\..\..\Pages\LicensePage.xaml"
        /// <summary>
        /// AName, Tel and Email receive the agent details on every resume, in either layout.
        /// </summary>
        internal System.Windows.Controls.TextBlock AName;
        
        #line default
        #line hidden
        
        
        #line 55 "..\..\..\Pages\LicensePage.xaml"
        internal System.Windows.Controls.TextBlock Tel;
        
        #line default
        #line hidden
        
        
        #line 58 "..\..\..\Pages\LicensePage.xaml"
        internal System.Windows.Controls.TextBlock Email;
        
        #line default
        #line hidden
        
        
        #line 64 "..\..\..\Pages\LicensePage.xaml"
        /// <summary>
        /// Holds the update-license button; OnResume makes it visible only outside the login
        /// layout.
        /// </summary>
        internal System.Windows.Controls.Grid lisenceUpdateArea;
        
        #line default
        #line hidden
        
        
        #line 66 "..\..\..\Pages\LicensePage.xaml"
        internal System.Windows.Controls.Button btnUpdateLicense;
        
        #line default
        #line hidden
        
        
        #line 71 "..\..\..\Pages\LicensePage.xaml"
        internal System.Windows.Controls.Button btnReleaseAvtivation;
        
        #line default
        #line hidden
        
        
        #line 77 "..\..\..\Pages\LicensePage.xaml"
        /// <summary>
        /// Holds the logout button; OnResume makes it visible only in the login layout, the
        /// opposite of lisenceUpdateArea.
        /// </summary>
        internal System.Windows.Controls.Grid loginUpdateArea;
        
        #line default
        #line hidden
        
        
        #line 79 "..\..\..\Pages\LicensePage.xaml"
        internal System.Windows.Controls.Button btnLogout;
        
        #line default
        #line hidden
        
        /// <summary>
        /// Set once the markup is loaded, so InitializeComponent loads it no more than once per
        /// instance.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// LicensePage
        /// </summary>
        public LicensePage() {
            // Loads the markup, and Connect fills the element fields; none of the fields can be
            // used before this call.
            InitializeComponent();
        }

        private void btnUpdateLicense_Click(object sender, System.Windows.RoutedEventArgs e) {
            // The page must be hosted in a MainWindow, because the cast needs one to reach
            // changePage.
            MainWindow mw = (MainWindow)System.Windows.Window.GetWindow(this);
            mw.changePage(MainWindow.Pages.ReActivate);
        }
        private void btnReleaseAvtivation_Click(object sender, System.Windows.RoutedEventArgs ev)
        {
            // The word passed here builds the confirmation, success and failure texts; btnLogout
            // passes a different word but runs the same release steps.
            _btnInActivate(sender, ev, "アクティベーション");
        }
        private void btnLogout_Click(object sender, System.Windows.RoutedEventArgs ev)
        {
            _btnInActivate(sender, ev, "ライセンス");
        }
        /// <summary>
        /// Asks for confirmation and, on OK, inactivates through ActivationModel, reports the
        /// outcome, and sends MainWindow to the page that fits the new activation status.
        /// </summary>
        private void _btnInActivate(object sender, System.Windows.RoutedEventArgs ev, string LicenseText)
        {
            // Button2 makes Cancel the preselected choice, so pressing Enter at once does not
            // release anything.
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(LicenseText + "を解除しますか？",
                                              "確認",
                                              System.Windows.Forms.MessageBoxButtons.OKCancel,
                                              System.Windows.Forms.MessageBoxIcon.Warning,
                                              System.Windows.Forms.MessageBoxDefaultButton.Button2);
            // Only OK goes on; Cancel or closing the box falls to default and leaves everything
            // unchanged.
            switch (result)
            {
                case System.Windows.Forms.DialogResult.OK:
                    {
                        try
                        {
                            Model.ActivationModel actModel = new Model.ActivationModel();
                            // If InActivate throws, the success message and page change are
                            // skipped and one of the catch blocks handles the error.
                            actModel.InActivate();
                            System.Windows.Forms.MessageBox.Show(LicenseText + "解除に成功しました。", LicenseText);
                            MainWindow mw = (MainWindow)System.Windows.Window.GetWindow(this);
                            MainWindow.Pages page0 = MainWindow.Pages.Start;
                            // The status is read again after inactivation; a status not listed
                            // here leaves the Start page as the target.
                            switch (Model.ActivationModel.CheckStatus())
                            {
                                case Model.ActivationModel.Status.RequireAgent:
                                    page0 = MainWindow.Pages.Start;
                                    break;
                                case Model.ActivationModel.Status.RequireLicense:
                                    page0 = MainWindow.Pages.ReActivate;
                                    break;
                                case Model.ActivationModel.Status.RequireLogin:
                                    page0 = MainWindow.Pages.Login;
                                    break;
                            }
                            mw.changePage(page0);
                        }
                        catch (Exceptions.UserErrorException uee)
                        {
                            // A UserErrorException's own message is shown as is, and the page
                            // stays where it is.
                            System.Windows.Forms.MessageBox.Show(uee.Message, LicenseText + "解除");
                        }
                        catch (System.Exception ee)
                        {
                            // Any other exception is logged through JUtil.debug, and the user sees
                            // only a generic failure text.
                            JUtil.debug(ee.Message);
                            System.Windows.Forms.MessageBox.Show(LicenseText + "解除に失敗しました。", LicenseText);
                        }
                        break;
                    }
                default: break;
            }
        }
        public void OnCreate() { }

        /// <summary>
        /// ページがロードされるタイミングで実行される。
        /// </summary>
        public void OnResume()
        {
            // The license and agent values below come from this shared store instance.
            StoreDataManager dataManager = StoreDataManager.Instance();

            this.infoArea.clear();
            if (JConst.Env.UnlimitedLicense)
            {
                expireRow.Height = new System.Windows.GridLength(0);
            }
            else
            {
                expireRow.Height = System.Windows.GridLength.Auto;
            }
            // Login mode shows the login ID and license code rows, collapses the expiry row, and
            // swaps the update area for the logout area.
            if (JConst.Env.AuthType == JConst.AUTH_TYPE.LOGIN)
            {
                loginIdRow.Height = System.Windows.GridLength.Auto;
                licenseRow.Height = System.Windows.GridLength.Auto;
                expireRow.Height = new System.Windows.GridLength(0);

                loginUpdateArea.Visibility = System.Windows.Visibility.Visible;
                lisenceUpdateArea.Visibility = System.Windows.Visibility.Hidden;
                reactivateGrid.Visibility = System.Windows.Visibility.Hidden;
                reactivateArea.Visibility = System.Windows.Visibility.Hidden;
                // Relabels the release button for the login layout; its Click handler is
                // unchanged.
                btnReleaseAvtivation.Content = "ライセンスを解除";

                this.infoArea.addLine(null, "ライセンスは有効です。");
                this.LisenseCode.Text = dataManager.License.Code;
                this.LisenseLoginId.Text = dataManager.License.LoginId;
            }
            else
            {
                loginIdRow.Height = new System.Windows.GridLength(0);
                licenseRow.Height = System.Windows.GridLength.Auto;
                expireRow.Height = System.Windows.GridLength.Auto;

                loginUpdateArea.Visibility = System.Windows.Visibility.Hidden;
                lisenceUpdateArea.Visibility = System.Windows.Visibility.Visible;

                // More than 60 remaining days shows the count, for example 61 gives the count
                // message, while 60 or fewer shows the license-ending notice instead.
                int days = JUtil.RemainDays();
                if (days > 60)
                {
                    this.infoArea.addLine(null, "ライセンスはあと" + days.ToString() + "日間有効です。");
                }
                else
                {
                    this.infoArea.addLine(null, "まもなく高速化ライセンスが終了します。");
                }
                // ExpireDate must be at least ten characters long, or the Substring below throws
                // ArgumentOutOfRangeException.
                this.LisenseCode.Text = dataManager.License.Code;
                // 日付のみを表示する
                this.LisenseExpire.Text = dataManager.License.ExpireDate.Substring(0, 10);
            }
            this.AName.Text = dataManager.Agent.Name;
            this.Tel.Text = dataManager.Agent.Tel;
            this.Email.Text = dataManager.Agent.Email;
        }

        /// <summary>
        /// 別ページに移動するタイミングで実行される。
        /// </summary>
        public void OnPause() { }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/brabebex-turbo;component/pages/licensepage.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Pages\LicensePage.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Binds the named instance method of this page to a delegate of the requested type.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            // Each connection ID matches one named element of the markup, in order, and the fields
            // above are assigned from it; IDs 15, 16 and 18 also attach the Click handlers.
            switch (connectionId)
            {
            case 1:
            this.infoArea = ((JSubject)(target));
            return;
            case 2:
            this.licenseArea = ((JSubject)(target));
            return;
            case 3:
            this.loginIdRow = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 4:
            this.licenseRow = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 5:
            this.expireRow = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 6:
            this.LisenseLoginId = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            this.LisenseCode = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 8:
            this.LisenseExpire = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 9:
            this.reactivateArea = ((JSubject)(target));
            return;
            case 10:
            this.reactivateGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 11:
            this.AName = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 12:
            this.Tel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 13:
            this.Email = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 14:
            this.lisenceUpdateArea = ((System.Windows.Controls.Grid)(target));
            return;
            case 15:
            this.btnUpdateLicense = ((System.Windows.Controls.Button)(target));
            
            #line 66 "..\..\..\Pages\LicensePage.xaml"
            this.btnUpdateLicense.Click += new System.Windows.RoutedEventHandler(this.btnUpdateLicense_Click);
            
            #line default
            #line hidden
            return;
            case 16:
            this.btnReleaseAvtivation = ((System.Windows.Controls.Button)(target));
            
            #line 71 "..\..\..\Pages\LicensePage.xaml"
            this.btnReleaseAvtivation.Click += new System.Windows.RoutedEventHandler(this.btnReleaseAvtivation_Click);
            
            #line default
            #line hidden
            return;
            case 17:
            this.loginUpdateArea = ((System.Windows.Controls.Grid)(target));
            return;
            case 18:
            this.btnLogout = ((System.Windows.Controls.Button)(target));
            
            #line 79 "..\..\..\Pages\LicensePage.xaml"
            this.btnLogout.Click += new System.Windows.RoutedEventHandler(this.btnLogout_Click);
            
            #line default
            #line hidden
            return;
            }
            // Reached only for an ID that matches no case above.
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
