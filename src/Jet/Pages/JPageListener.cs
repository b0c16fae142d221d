namespace Jet.Pages {
	/// <summary>
	/// ページの遷移を受け取るリスナー
	/// </summary>
	public interface JPageListener {
		/// <summary>
		/// 初期化 (MainWindow 生成時)
		/// </summary>
		void OnCreate();

		/// <summary>
		/// 別ページに移動するとき
		/// </summary>
		void OnPause();

		/// <summary>
		/// このページに移動してきたとき
		/// </summary>
		void OnResume();
	}
}
