/*
 * Data-contract classes for stored application data: install versions, notices, updates, customer
 * details, scan reports and settings, agent and license. Every field is a DataMember with an
 * initializer, so a newly constructed object holds empty strings or fixed numbers rather than
 * nulls.
 */
using System;
using System.Runtime.Serialization;

namespace Jet.StoreDataEntityies
{
    [DataContract()]
    internal class SDInstallVersion
    {
        [DataMember] public string Version = "";
        [DataMember] public string InstallDate = "";
    }

    [DataContract()]
    public class SDInformation
    {
        [DataMember] public string Title = "";
        [DataMember] public string Body = "";
        [DataMember] public string PublishedAt = "";
        [DataMember] public string ExpiredAt = "";
    }

    [DataContract()]
    public class SDUpdate
    {
        [DataMember] public string Version = "";
        [DataMember] public string BeforeVersion = "";
        [DataMember] public string ProductBinary = "";
        [DataMember] public string PublishedAt = "";
        [DataMember] public string ExpiredAt = "";
        [DataMember] public string Checksum = "";
    }

    [DataContract()]
    public class SDCustomer
    {
        /// <summary>
        /// OSユーザー名
        /// </summary>
        [DataMember] public string Name = "";

        /// <summary>
        /// 顧客名
        /// </summary>
        [DataMember] public string CustomerName = "";

        /// <summary>
        /// 顧客住所
        /// </summary>
        [DataMember] public string CustomerAddress = "";

        /// <summary>
        /// 顧客電話番号
        /// </summary>
        [DataMember] public string CustomerTel = "";

        /// <summary>
        /// MACアドレス
        /// </summary>
        [DataMember] public string MacAddress = "";

        /// <summary>
        /// OSバージョン+ビット数
        /// </summary>
        [DataMember] public string OS = "";

    }

    [DataContract()]
    internal class SDScanReport
    {
        [DataMember] public int beforeScore = 0;
        [DataMember] public int afterScore = 0;
        [DataMember] public string scanDate = "";
        [DataMember] public string scanMessage = "";
    }

    [DataContract()]
    public class SDScanSettings
    {
        /// <summary>
        /// JUtil.GetNextScanDate reads Schedule as 1 for monthly on ScheduleDay, 2 for weekly on
        /// ScheduleWeekDay and 3 for daily, so the default is daily at 10:00. GetMainMessage treats
        /// Schedule 0 as a reason to nag about scanning.
        /// </summary>
        [DataMember] public int Schedule = 3;
        [DataMember] public int ScheduleDay = 25;
        /// <summary>
        /// In the weekly case this is compared with DayOfWeek, where Sunday is 0, so the default 1
        /// means Monday.
        /// </summary>
        [DataMember] public int ScheduleWeekDay = 1;
        [DataMember] public int ScheduleHour = 10;
        [DataMember] public int ScheduleMinute = 0;
        [DataMember] public int AutoUpdate = 0;
        [DataMember] public long ProcessMenues = 7;
    }

    [DataContract()]
    public class SDAgent
    {
        /// <summary>
        /// JUtil.IsNoAgent treats an empty Code as meaning that no agent is registered.
        /// </summary>
        [DataMember] public string Code = "";
        [DataMember] public string Name = "";
        [DataMember] public string Email = "";
        [DataMember] public string Tel = "";
        [DataMember] public int Status = 1;
    }

    [DataContract()]
    public class SDLicense
    {
        [DataMember] public string LoginId = "";
        [DataMember] public string Code = "";
        /// <summary>
        /// An empty ExpireDate counts as not activated unless the environment grants an unlimited
        /// license. Otherwise the value must parse as a date for the remaining-days check.
        /// </summary>
        [DataMember] public string ExpireDate = "";
        [DataMember] public string ActivateDate = "";
    }



}
