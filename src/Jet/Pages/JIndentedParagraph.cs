namespace Jet.Pages {
	using System.Windows;

	/// <summary>
	/// 字下げした JParagraph (見出しなしの行)
	/// </summary>
	public class JIndentedParagraph : JParagraph {
		public JIndentedParagraph() {
			Margin = new Thickness(15, 0, 0, 0);
		}
	}
}
