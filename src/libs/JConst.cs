using System.Windows.Media;

namespace Jet
{
    /// <summary>
    /// 定数
    /// </summary>
    public class JConst
    {
        /// <summary>
        /// デバッグログをファイルへ出力する
        /// </summary>
        public const bool DEBUG_MODE = false;

        /// <summary>
        /// 保存データを暗号化する
        /// </summary>
        public const bool CRYPT_DATA = true;

        /// <summary>
        /// サーバに接続しないダミーのAPIクライアントを使う
        /// </summary>
        public const bool DummyMode = false;

        /// <summary>
        /// 保存するスキャンレポートの数 (report0 .. report2)
        /// </summary>
        public const int SCAN_REPORT_LIMIT = 3;

        /// <summary>
        /// エラーレポートのレベル
        /// </summary>
        public enum ErrorLevel
        {
            ERROR = 1,
            NOTICE = 2
        }

        /// <summary>
        /// アクティベーション方式
        /// </summary>
        public enum AUTH_TYPE
        {
            /// <summary>
            /// ライセンスコード (代理店認証あり)
            /// </summary>
            LICENSE,

            /// <summary>
            /// ログインID / パスワード
            /// </summary>
            LOGIN
        }

        /// <summary>
        /// 環境 (アプリケーション設定で選ぶもの)
        /// </summary>
        public class Env
        {
            /// <summary>
            /// 保存データの暗号化キー
            /// </summary>
            public const string StoreDataKey = "brabebex-turbo.StoreData";

            /// <summary>
            /// 無期限ライセンス
            /// </summary>
            public static bool UnlimitedLicense
            {
                get { return Properties.Settings.Default.UnlimitedLicense; }
            }

            /// <summary>
            /// アクティベーション方式
            /// </summary>
            public static AUTH_TYPE AuthType
            {
                get { return Properties.Settings.Default.AuthType == "LOGIN" ? AUTH_TYPE.LOGIN : AUTH_TYPE.LICENSE; }
            }

            /// <summary>
            /// ログイン方式の代理店コード
            /// </summary>
            public static string AgentCd
            {
                get { return Properties.Settings.Default.AgentCd; }
            }

            /// <summary>
            /// ログイン方式の代理店パスワード
            /// </summary>
            public static string AgentPassword
            {
                get { return Properties.Settings.Default.AgentPassword; }
            }

            /// <summary>
            /// アプリケーション
            /// </summary>
            public class App
            {
                public const string Name = "brabebex-turbo";
                public const string NameJa = "ブラベベックス ターボ";
                public const string NameLow = "brabebex-turbo";
                public const string Namespace = "Jet.BrabebexTurbo";
                public const string LogName = "brabebex-turbo.log";

                /// <summary>
                /// メイン画面の背景 (WPF)
                /// </summary>
                public static Brush Background
                {
                    get { return Brushes.WhiteSmoke; }
                }
            }
        }
    }
}
