namespace Jet.Pages {
	using System.Windows.Controls;

	public partial class P3 : UserControl {
		public P3() {
			InitializeComponent();
		}

		public string text {
			get {
				return _text.Text;
			}
			set {
				_text.Text = value;
			}
		}
	}
}
