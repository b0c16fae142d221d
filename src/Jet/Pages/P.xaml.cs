namespace Jet.Pages {
	using System.Windows.Controls;

	public partial class P : UserControl {
		public P() {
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
