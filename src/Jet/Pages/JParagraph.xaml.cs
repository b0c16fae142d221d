/*
 * Single text line control whose text property reads and writes the inner _text element directly.
 */
namespace Jet.Pages {
	using System.Windows.Controls;

	public partial class JParagraph : UserControl {
		public JParagraph() {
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
