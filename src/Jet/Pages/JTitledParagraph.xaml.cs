/*
 * Shows a title, a separator and a text in three inner elements; each string property reads and
 * writes its element's Text directly and keeps no copy of its own.
 */
namespace Jet.Pages {
	using System.Windows.Controls;

	public partial class JTitledParagraph : UserControl {
		public JTitledParagraph() {
			InitializeComponent();
		}

		public string title {
			get {
				return _title.Text;
			}
			set {
				_title.Text = value;
			}
		}

		public string text {
			get {
				return _text.Text;
			}
			set {
				_text.Text = value;
			}
		}

		public string separator {
			get {
				return _separator.Text;
			}
			set {
				_separator.Text = value;
			}
		}
	}
}
