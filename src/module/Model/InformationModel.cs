/*
 * Fetches the notices and the update on offer for the stored license code and puts both into the
 * shared StoreDataManager. A null answer becomes an empty list or an empty update. A failure is
 * either rethrown or only reported.
 */
using System;
using System.Collections.Generic;
using Jet.StoreDataEntityies;

namespace Jet.Model
{
    /// <summary>
    /// お知らせと更新情報
    /// </summary>
    class InformationModel
    {
        /// <summary>
        /// お知らせと提供中の更新を取得して保存する
        /// </summary>
        /// <param name="throwError">true: 失敗を呼び出し元に返す / false: エラーレポートのみ</param>
        public void LoadApi(bool throwError)
        {
            try
            {
                var api = JFactory.Api();
                var m = StoreDataManager.Instance();
                m.Informations = api.GetInformations(m.License.Code) ?? new List<SDInformation>();
                m.UpdateInfo = api.GetUpdate(m.License.Code, JUtil.getAppVersion()) ?? new SDUpdate();
            }
            catch (Exception e)
            {
                if (throwError)
                {
                    // A bare throw keeps the original stack trace, and the error report below is
                    // skipped.
                    throw;
                }
                JUtil.ErrorReport("E0INF0ANY1", e, JConst.ErrorLevel.NOTICE);
            }
        }
    }
}
