/*
 * Holds all persisted application state in one data-contract object: license, agent, scan
 * settings, update offer, customer, report and information lists, installed versions and the next
 * scan stamp.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jet.StoreDataEntityies
{
    /// <summary>
    /// 保存データ全体 (StoreDataManager が JSON で保存する)
    /// </summary>
    [DataContract()]
    internal class StoreData
    {
        /// <summary>
        /// These initializers run only for new StoreData(). DataContract deserialization skips
        /// them, so a member absent from the saved JSON comes back null.
        /// </summary>
        [DataMember] public SDLicense License = new SDLicense();
        [DataMember] public SDAgent Agent = new SDAgent();
        [DataMember] public SDScanSettings ScanSettings = new SDScanSettings();
        [DataMember] public SDUpdate UpdateInfo = new SDUpdate();
        [DataMember] public SDCustomer Customer = new SDCustomer();
        [DataMember] public List<SDScanReport> ScanReports = new List<SDScanReport>();
        [DataMember] public List<SDInformation> Informations = new List<SDInformation>();
        [DataMember] public List<SDInstallVersion> InstallVersions = new List<SDInstallVersion>();
        /// <summary>
        /// SettingPage reads this as a yyyyMMddHHmm stamp.
        /// </summary>
        [DataMember] public string NextScanYMD = "";
    }
}
