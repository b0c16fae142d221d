using System.Collections.Generic;
using System.Net;
using Jet.StoreDataEntityies;

namespace Jet.Api
{
    /// <summary>
    /// APIクライアント
    /// </summary>
    public interface ApiClient
    {
        /// <summary>
        /// エラーレポート送信
        /// </summary>
        void AddError(int level, string trace, string appVersion, string licenseCode, string errorCode, string os);

        /// <summary>
        /// 代理店認証によるアクティベーション
        /// </summary>
        ApiResult AuthAgent(string code, string pass, string officeName, SDCustomer customer);

        /// <summary>
        /// ライセンスコードによるアクティベーション
        /// </summary>
        ApiResult ReActivate(string licenseCode, SDCustomer customer);

        /// <summary>
        /// ログインによるアクティベーション
        /// </summary>
        ApiResult AuthLogin(string agentCd, string agentPassword, string loginId, string password, SDCustomer customer);

        /// <summary>
        /// アクティベーション解除
        /// </summary>
        void InActivate(string licenseCode);

        /// <summary>
        /// お知らせ取得
        /// </summary>
        List<SDInformation> GetInformations(string licenseCode);

        /// <summary>
        /// 提供中のアップデート取得 (なければ null)
        /// </summary>
        SDUpdate GetUpdate(string licenseCode, string version);

        /// <summary>
        /// インストーラの非同期ダウンロード
        /// </summary>
        void Download(string version, UploadValuesCompletedEventHandler completed, UploadProgressChangedEventHandler progress);
    }
}
