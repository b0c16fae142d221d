/*
 * Implements the ApiClient contract for offline use and makes no network calls. Activation,
 * deactivation and download throw UserErrorException with one fixed message, so callers show it
 * the same way as a server refusal. Error reports go only to the debug log. The information and
 * update queries return an empty list and null, which means nothing is offered.
 */
using System.Collections.Generic;
using System.Net;
using Jet.Exceptions;
using Jet.StoreDataEntityies;

namespace Jet.Api
{
    /// <summary>
    /// オフライン用APIクライアント (JConst.DummyMode)。どこにも接続しない
    /// </summary>
    public class ApiClientDummy : ApiClient
    {
        private const string OfflineMessage = "オフラインモードではご利用になれません。";

        /// <summary>
        /// Writes level, code, version, license and OS on one debug line, then the stack trace on
        /// its own line.
        /// </summary>
        public void AddError(int level, string trace, string appVersion, string licenseCode, string errorCode, string os)
        {
            JUtil.debug(string.Format("[{0}] {1} {2} {3} {4}", level, errorCode, appVersion, licenseCode, os));
            JUtil.debug(trace);
        }

        public ApiResult AuthAgent(string code, string pass, string officeName, SDCustomer customer)
        {
            throw new UserErrorException(OfflineMessage);
        }

        public ApiResult ReActivate(string licenseCode, SDCustomer customer)
        {
            throw new UserErrorException(OfflineMessage);
        }

        public ApiResult AuthLogin(string agentCd, string agentPassword, string loginId, string password, SDCustomer customer)
        {
            throw new UserErrorException(OfflineMessage);
        }

        public void InActivate(string licenseCode)
        {
            throw new UserErrorException(OfflineMessage);
        }

        public List<SDInformation> GetInformations(string licenseCode)
        {
            return new List<SDInformation>();
        }

        /// <summary>
        /// Null here is the contract's "no update offered" value, not a failure.
        /// </summary>
        public SDUpdate GetUpdate(string licenseCode, string version)
        {
            return null;
        }

        public void Download(string version, UploadValuesCompletedEventHandler completed, UploadProgressChangedEventHandler progress)
        {
            throw new UserErrorException(OfflineMessage);
        }
    }
}
