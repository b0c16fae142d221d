/*
 * Shows up to SCAN_REPORT_LIMIT stored scan results on a WPF page, each with a before score, an
 * after score and a date. OnResume runs when the page is loaded and reads ScanReports from
 * StoreDataManager. It shows a no-scan message when the list is empty and fills the ReportItem
 * slots named report0, report1 and onward by index. Slots with no matching report are hidden.
 * Connect assigns the named elements as the markup loads and attaches no handlers.
 */
#pragma warning disable 1591

namespace Jet.Pages {
    
    
    /// <summary>
    /// ReportPage
    /// </summary>
    public class ReportPage : System.Windows.Controls.Page, JPageListener, System.Windows.Markup.IComponentConnector {
        
        
        #line 19 "..\..\..\Pages\ReportPage.xaml"
        internal JSubject _reposrtArea;
        
        #line default
        #line hidden
        
        
        #line 20 "..\..\..\Pages\ReportPage.xaml"
        /// <summary>
        /// Visible only while the stored report list is empty.
        /// </summary>
        internal JParagraph reportMessageNoScaned;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\Pages\ReportPage.xaml"
        /// <summary>
        /// Slots found by name in OnResume as "report" plus an index; fields exist for report0
        /// through report2.
        /// </summary>
        internal ReportItem report0;
        
        #line default
        #line hidden
        
        
        #line 35 "..\..\..\Pages\ReportPage.xaml"
        internal ReportItem report1;
        
        #line default
        #line hidden
        
        
        #line 40 "..\..\..\Pages\ReportPage.xaml"
        internal ReportItem report2;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        /// <summary>
        /// ReportPage
        /// </summary>
        public ReportPage() {
            // Loads the markup, and Connect assigns the report slots that OnResume later looks up.
            InitializeComponent();
        }

        public void OnCreate() { }

        /// <summary>
        /// 別ページに移動するタイミングで実行される。
        /// </summary>
        public void OnPause() { }

        /// <summary>
        /// ページがロードされるタイミングで実行される。
        /// </summary>
        public void OnResume()
        {
            var reports = StoreDataManager.Instance().ScanReports;
            // An empty list shows the message, and the loop below then hides every slot.
            if (reports.Count == 0)
            {
                this.reportMessageNoScaned.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.reportMessageNoScaned.Visibility = System.Windows.Visibility.Hidden;
            }
            // FindName must return a ReportItem for every index below SCAN_REPORT_LIMIT, or the
            // property writes fail on null.
            for (int i = 0; i < JConst.SCAN_REPORT_LIMIT; i++)
            {
                ReportItem repostItem = (ReportItem)this.FindName("report" + i);

                // A slot is hidden when its index is past the last report; for example, with two
                // reports and three slots, indexes 0 and 1 show and index 2 is hidden.
                if (reports.Count - 1 < i)
                {
                    repostItem.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    repostItem.Visibility = System.Windows.Visibility.Visible;
                    repostItem.before = reports[i].beforeScore;
                    repostItem.after = reports[i].afterScore;
                    // Only the first ten characters of scanDate are shown, so it must be at least
                    // that long or Substring throws.
                    repostItem.date = reports[i].scanDate.Substring(0, 10);
                }
            }
        }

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
            System.Uri resourceLocater = new System.Uri("/brabebex-turbo;component/pages/reportpage.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Pages\ReportPage.xaml"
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
            // Connection IDs 1 to 5 map to the named elements of the markup in order; any other ID
            // falls through and only sets _contentLoaded.
            switch (connectionId)
            {
            case 1:
            this._reposrtArea = ((JSubject)(target));
            return;
            case 2:
            this.reportMessageNoScaned = ((JParagraph)(target));
            return;
            case 3:
            this.report0 = ((ReportItem)(target));
            return;
            case 4:
            this.report1 = ((ReportItem)(target));
            return;
            case 5:
            this.report2 = ((ReportItem)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
