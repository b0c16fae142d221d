/*
 * Decides whether activation is needed and performs activation and deactivation through the
 * JFactory API client. Each activation builds an SDCustomer from given or stored customer fields
 * plus logon user, MAC address and OS, then sends it. On success, Store writes the reply's agent
 * and license and the sent customer into StoreDataManager. A refusal throws UserErrorException
 * before Store runs, so stored data stays as it was.
 */
using Jet.Api;
using Jet.StoreDataEntityies;

namespace Jet.Model
{
    /// <summary>
    /// アクティベーション
    /// </summary>
    class ActivationModel
    {
        /// <summary>
        /// アクティベーション状態
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// 有効
            /// </summary>
            Activated,

            /// <summary>
            /// 代理店認証が必要
            /// </summary>
            RequireAgent,

            /// <summary>
            /// ライセンスコードが必要
            /// </summary>
            RequireLicense,

            /// <summary>
            /// ログインが必要
            /// </summary>
            RequireLogin
        }

        /// <summary>
        /// 保存データとアクティベーション方式から状態を返す
        /// </summary>
        public static Status CheckStatus()
        {
            // LOGIN mode skips the agent check. LICENSE mode needs an agent first, then a valid
            // activation.
            if (JConst.Env.AuthType == JConst.AUTH_TYPE.LOGIN)
            {
                return JUtil.IsValidActivate() ? Status.Activated : Status.RequireLogin;
            }
            if (JUtil.IsNoAgent())
            {
                return Status.RequireAgent;
            }
            if (!JUtil.IsValidActivate())
            {
                return Status.RequireLicense;
            }
            return Status.Activated;
        }

        /// <summary>
        /// 代理店認証
        /// </summary>
        public void AuthAgent(string code, string pass, string name, string officeName, string address, string tel)
        {
            var customer = CreateCustomer(name, address, tel);
            Store(JFactory.Api().AuthAgent(code, pass, officeName, customer), customer);
        }

        /// <summary>
        /// ライセンスコードによるアクティベーション
        /// </summary>
        public void ReActivate(string licenseCode)
        {
            // Reuses the stored customer details rather than asking for them again.
            var c = StoreDataManager.Instance().Customer;
            var customer = CreateCustomer(c.CustomerName, c.CustomerAddress, c.CustomerTel);
            Store(JFactory.Api().ReActivate(licenseCode, customer), customer);
        }

        /// <summary>
        /// ログインによるアクティベーション
        /// </summary>
        public void AuthAgentWithLogin(string agentCd, string agentPassword, string loginId, string password)
        {
            var c = StoreDataManager.Instance().Customer;
            var customer = CreateCustomer(c.CustomerName, c.CustomerAddress, c.CustomerTel);
            Store(JFactory.Api().AuthLogin(agentCd, agentPassword, loginId, password, customer), customer);
        }

        /// <summary>
        /// アクティベーション解除
        /// </summary>
        public void InActivate()
        {
            var m = StoreDataManager.Instance();
            // The server call runs first. If it throws, the local license is kept.
            JFactory.Api().InActivate(m.License.Code);
            m.License = new SDLicense();
        }

        private static SDCustomer CreateCustomer(string name, string address, string tel)
        {
            var customer = new SDCustomer();
            // A null logon name becomes empty so the field is sent as an empty value.
            customer.Name = JUtil.GetLogonUserName() ?? "";
            customer.CustomerName = name;
            customer.CustomerAddress = address;
            customer.CustomerTel = tel;
            customer.MacAddress = JUtil.GetMacAddress();
            customer.OS = JUtil.GetFullOSString();
            return customer;
        }

        private static void Store(ApiResult result, SDCustomer customer)
        {
            var m = StoreDataManager.Instance();
            // The agent is replaced only when the reply carries one. The license is always
            // replaced, with an empty SDLicense when absent.
            if (result.Agent != null)
            {
                m.Agent = result.Agent;
            }
            m.License = result.License ?? new SDLicense();
            // Stores the customer that was sent, since the reply carries none.
            m.Customer = customer;
        }
    }
}
