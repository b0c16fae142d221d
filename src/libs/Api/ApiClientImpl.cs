/*
 * Talks to the vendor server by posting form fields and parsing the JSON ApiResult reply. The
 * three activation calls start from the customer's fields through CustomerParams. Every other call
 * builds its own small collection. Post creates a configured WebClient, sends synchronously to the
 * settings' base URL plus an action path, and throws UserErrorException with the server's message
 * unless status is "ok". Download differs: it posts asynchronously and reports only through the
 * caller's handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using Jet.Exceptions;
using Jet.StoreDataEntityies;

namespace Jet.Api
{
    /// <summary>
    /// ベンダーAPIクライアント (フォーム送信、JSON応答)
    /// </summary>
    public class ApiClientImpl : ApiClient
    {
        /// <summary>
        /// The parsed reply is discarded. A refusal still surfaces as UserErrorException from Post.
        /// </summary>
        public void AddError(int level, string trace, string appVersion, string licenseCode, string errorCode, string os)
        {
            Post("error", new NameValueCollection() {
                { "level", level.ToString() }, { "trace", trace }, { "app_version", appVersion },
                { "license_code", licenseCode }, { "error_code", errorCode }, { "os", os } });
        }

        public ApiResult AuthAgent(string code, string pass, string officeName, SDCustomer customer)
        {
            // Agent fields are added after the customer fields. A repeated key would have
            // NameValueCollection join both values under one name.
            var param = CustomerParams(customer);
            param.Add("agent_code", code);
            param.Add("agent_password", pass);
            param.Add("office_name", officeName);
            return Post("agent/auth", param);
        }

        public ApiResult ReActivate(string licenseCode, SDCustomer customer)
        {
            var param = CustomerParams(customer);
            param.Add("license_code", licenseCode);
            return Post("license/activate", param);
        }

        public ApiResult AuthLogin(string agentCd, string agentPassword, string loginId, string password, SDCustomer customer)
        {
            var param = CustomerParams(customer);
            param.Add("agent_code", agentCd);
            param.Add("agent_password", agentPassword);
            param.Add("login_id", loginId);
            param.Add("password", password);
            return Post("login/auth", param);
        }

        public void InActivate(string licenseCode)
        {
            Post("license/inactivate", new NameValueCollection() { { "license_code", licenseCode } });
        }

        public List<SDInformation> GetInformations(string licenseCode)
        {
            // A reply without an informations member yields null here, not an empty list.
            return Post("informations", new NameValueCollection() { { "license_code", licenseCode } }).Informations;
        }

        public SDUpdate GetUpdate(string licenseCode, string version)
        {
            return Post("update", new NameValueCollection() { { "license_code", licenseCode }, { "version", version } }).Update;
        }

        /// <summary>
        /// Returns at once. Completion, cancellation and errors arrive only through the completed
        /// handler's event args.
        /// </summary>
        public void Download(string version, UploadValuesCompletedEventHandler completed, UploadProgressChangedEventHandler progress)
        {
            var param = new NameValueCollection() { { "version", version } };
            JUtil.debug(param);
            var client = CreateClient();
            client.UploadValuesCompleted += completed;
            client.UploadProgressChanged += progress;
            client.UploadValuesAsync(new Uri(Url("update/download")), param);
        }

        private static NameValueCollection CustomerParams(SDCustomer customer)
        {
            return new NameValueCollection() {
                { "user_name", customer.Name }, { "customer_name", customer.CustomerName },
                { "customer_address", customer.CustomerAddress }, { "customer_tel", customer.CustomerTel },
                { "mac_address", customer.MacAddress }, { "os", customer.OS } };
        }

        private static string Url(string action)
        {
            // Plain concatenation, so ApiUrl must end with a separator: a base ending in "/api/"
            // plus "update" gives "/api/update".
            return Jet.Properties.Settings.Default.ApiUrl + action;
        }

        /// <summary>
        /// ユーザエージェント、プロキシ、Basic認証を設定したクライアント
        /// </summary>
        private static WebClient CreateClient()
        {
            var client = new WebClient();
            client.Headers[HttpRequestHeader.UserAgent] = JUtil.ApiUserAgent();

            // An empty url keeps the system default proxy but still attaches the configured user
            // and pass as its credentials.
            var proxy = JUtil.GetProxyInfo();
            if (proxy != null)
            {
                IWebProxy p = proxy["url"] == "" ? WebRequest.DefaultWebProxy : new WebProxy(proxy["url"]);
                p.Credentials = new NetworkCredential(proxy["user"], proxy["pass"]);
                client.Proxy = p;
            }

            var basicAuth = JUtil.GetBasicAuth();
            if (basicAuth != null)
            {
                // The Basic scheme sends base64 of the raw value, so the setting must already be
                // in user:password form.
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(basicAuth));
            }
            return client;
        }

        /// <summary>
        /// 送信して応答を読む。拒否された場合はサーバのメッセージで UserErrorException
        /// </summary>
        private static ApiResult Post(string action, NameValueCollection param)
        {
            JUtil.debug(param);
            byte[] response;
            // The client is disposed once the bytes are read. An HTTP error status raises
            // WebException here, before any status check.
            using (var client = CreateClient())
            {
                response = client.UploadValues(Url(action), param);
            }

            var jsonSer = new DataContractJsonSerializer(typeof(ApiResult));
            var result = (ApiResult)jsonSer.ReadObject(new MemoryStream(response));
            // Any status other than exactly "ok" counts as a refusal, including a missing one. The
            // server's message becomes the user-facing text.
            if (result.Status != "ok")
            {
                throw new UserErrorException(result.Message);
            }
            return result;
        }
    }
}
