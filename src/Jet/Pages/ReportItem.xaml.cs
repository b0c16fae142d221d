/*
 * A user control that shows a date and two point values as horizontal bars. Setting either value
 * resizes the two star columns of its bar and updates its label.
 */
namespace Jet.Pages {
	using System.Windows;
	using System.Windows.Controls;

	public partial class ReportItem : UserControl {
		public ReportItem() {
			InitializeComponent();
		}

		public string date {
			get {
				return (string)_date.Content;
			}
			set {
				_date.Content = value;
			}
		}

		int _before = 0;
		public int before {
			get {
				return _before;
			}
			set {
				_before = value;
				// The two star columns split the row in the ratio value : 100 - value; for
				// example, 30 gives 30* and 70*, so the first column fills 30% of the width.
				beforeVal1.Width = new GridLength(_before, GridUnitType.Star);
				beforeVal2.Width = new GridLength(100 - _before, GridUnitType.Star);
				beforePoint.Content = _before.ToString() + "pt";
			}
		}

		int _after = 0;
		public int after {
			get {
				return _after;
			}
			set {
				_after = value;
				afterVal1.Width = new GridLength(_after, GridUnitType.Star);
				// Same split as before, applied to the after bar.
				afterVal2.Width = new GridLength(100 - _after, GridUnitType.Star);
				afterPoint.Content = _after.ToString() + "pt";
			}
		}
	}
}
