/*
 * A user control that shows a titled section whose body is a vertical list of paragraph controls.
 * The title and hint are stored directly on child controls. Each addLine overload appends one
 * paragraph to the contents panel, and clear empties that panel.
 */
namespace Jet.Pages {
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;

	public partial class JSubject : UserControl {
		public JSubject() {
			InitializeComponent();
		}

		public string title {
			get {
				return (string)_title.Content;
			}
			set {
				_title.Content = value;
			}
		}

		public string hint {
			get {
				return (string)_hint.ToolTip;
			}
			set {
				_hint.ToolTip = value;
				// Visibility is recomputed on every set, so a null or empty hint hides the marker
				// again.
				renderHint();
			}
		}

		private void renderHint() {
			if (!String.IsNullOrEmpty((string)_hint.ToolTip)) {
				_hint.Visibility = System.Windows.Visibility.Visible;
			} else {
				// Hidden rather than Collapsed keeps the marker's layout space, so the title does
				// not shift.
				_hint.Visibility = System.Windows.Visibility.Hidden;
			}
		}

		public void clear() {
			// Children are copied to a list first because removing them while enumerating the same
			// collection would invalidate the enumerator.
			List<UIElement> temp = new List<UIElement>();
			foreach(var item in contents.Children) {
				temp.Add((UIElement)item);
			}
			foreach(var item in temp) {
				contents.Children.Remove(item);
			}
		}

		public void addLine(string s) {
			JParagraph p = new JParagraph();
			p.text = s;
			contents.Children.Add(p);
		}
		public void addLine(string title, string text) {
			// Only a null title gives the untitled indented paragraph; an empty string still takes
			// the titled branch.
			if (title == null) {
				JIndentedParagraph p = new JIndentedParagraph();
				p.text = text;
				contents.Children.Add(p);
			} else {
				JTitledParagraph p = new JTitledParagraph();
				p.title = title;
				p.text = text;
				contents.Children.Add(p);
			}
		}
		public void addLine(string title, string text, string separator) {
			JTitledParagraph p = new JTitledParagraph();
			p.title = title;
			p.text = text;
			p.separator = separator;
			contents.Children.Add(p);
		}
	}
}
