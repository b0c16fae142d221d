namespace Jet.Pages {
	using System.Windows;

	/// <summary>
	/// 字下げした P (見出しなしの行)
	/// </summary>
	public class P3 : P {
		public P3() {
			Margin = new Thickness(15, 0, 0, 0);
		}
	}
}
