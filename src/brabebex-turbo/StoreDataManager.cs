/*
 * Keeps all of the app's stored data in one object, held by a single lazily loaded instance and
 * saved whole into one application setting as JSON, optionally encrypted. Instance() loads the
 * data on first use, retrying for a long time, then returns the shared instance. Each property
 * setter replaces one part of the data and saves everything at once. Loading first tries the
 * encrypted form and then plain text, so data written either way can be read back.
 */
using Jet.StoreDataEntityies;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Jet
{
    class StoreDataManager
    {
        /// <summary>
        /// Key passed to Crypt for both encryption and decryption; changing it makes existing
        /// stored data unreadable as encrypted.
        /// </summary>
        private static string Salt = JConst.Env.StoreDataKey;

        private static StoreDataManager instance = new StoreDataManager();
        /// <summary>
        /// Null until a load succeeds; every property reads through it, so a failed load makes them
        /// throw NullReferenceException.
        /// </summary>
        private StoreData Data;

        private StoreDataManager()
        {

        }

        public bool IsPrepared()
        {
            return Data != null;
        }

        /// <summary>
        /// Runs on every Instance() call but does nothing once Data is set. Otherwise it blocks the
        /// caller for up to 100 attempts one second apart, about 100 seconds, reporting each
        /// failure, and may return with Data still null.
        /// </summary>
        private void Prepare()
        {
            if (Data != null)
            {
                return;
            }

            for (int i =0;i<100; i++)
            {
                LoadData();

                if (Data != null)
                {
                    return;
                }
                System.Threading.Thread.Sleep(1000);
                JUtil.ErrorReport("E0DBG0ANY1", new Exception("Data is Null @" + i), JConst.ErrorLevel.NOTICE);
            }
            JUtil.ErrorReport("E0DBG0ANY1", new Exception("Could not load data"), JConst.ErrorLevel.NOTICE);
        }

        public static StoreDataManager Instance()
        {
            instance.Prepare();
            return instance;
        }

        /// <summary>
        /// Each setter saves the entire store right away, so assigning several properties in a row
        /// writes the setting once per assignment.
        /// </summary>
        public SDLicense License
        {
            get
            {
                return Data.License;
            }
            set
            {
                Data.License = value;
                save();
            }
        }
        public SDAgent Agent
        {
            get
            {
                return Data.Agent;
            }
            set
            {
                Data.Agent = value;
                save();
            }
        }
        public SDScanSettings ScanSettings
        {
            get
            {
                return Data.ScanSettings;
            }
            set
            {
                Data.ScanSettings = value;
                save();
            }
        }
        public SDUpdate UpdateInfo
        {
            get
            {
                return Data.UpdateInfo;
            }
            set
            {
                Data.UpdateInfo = value;
                save();
            }
        }
        public SDCustomer Customer
        {
            get
            {
                return Data.Customer;
            }
            set
            {
                Data.Customer = value;
                save();
            }
        }
        /// <summary>
        /// A missing list is replaced by an empty one but not saved; changes made to the returned
        /// list persist only with a later save().
        /// </summary>
        public List<SDScanReport> ScanReports
        {
            get
            {
                if (Data.ScanReports == null)
                {
                    Data.ScanReports = new List<SDScanReport>();
                }
                return Data.ScanReports;
            }
            set
            {
                Data.ScanReports = value;
                save();
            }
        }
        public List<SDInformation> Informations
        {
            get
            {
                if (Data.Informations == null)
                {
                    Data.Informations = new List<SDInformation>();
                }
                return Data.Informations;
            }
            set
            {
                Data.Informations = value;
                save();
            }
        }
        public List<SDInstallVersion> InstallVersions
        {
            get
            {
                if (Data.InstallVersions == null)
                {
                    Data.InstallVersions = new List<SDInstallVersion>();
                }
                return Data.InstallVersions;
            }
            set
            {
                Data.InstallVersions = value;
                save();
            }
        }
        /// <summary>
        /// Newest report goes first. A positive lastIndex keeps indices 0 to lastIndex: with
        /// lastIndex 2 and three old reports, the insert gives four and the loop removes index 3,
        /// leaving three. Zero or a negative value keeps all reports.
        /// </summary>
        public void InsertScanReport(SDScanReport report, int lastIndex = 0)
        {
            if (lastIndex > 0)
            {
                var source = ScanReports;
                source.Insert(0, report);
                for (int i = source.Count - 1; i > lastIndex; i--) {
                    source.RemoveAt(i);
                }
            } else
            {
                ScanReports.Insert(0, report);
            }
            save();
        }
        public String NextScanYMD
        {
            get
            {
                // A next scan date computed here is cached in memory only and is written out with
                // the next save.
                if (Data.NextScanYMD == null || Data.NextScanYMD == "")
                {
                    Data.NextScanYMD = JUtil.GetNextScanDate();
                }
                return Data.NextScanYMD;
            }
            set
            {
                Data.NextScanYMD = value;
                save();
            }
        }


        private StoreData _LoadData(bool crypted)
        {
            string json = "";
            StoreData retData = null;
            try
            {
                JUtil.SettingUpgrade();
                
                json = Jet.Properties.Settings.Default.d;
                // An empty setting is treated as no data yet and yields a fresh object, which also
                // stops Prepare from retrying.
                if (String.IsNullOrEmpty(json))
                {
                    JUtil.debug("Empty Properties.Settings.Default.d");
                    return new StoreData();
                }
                if (crypted)
                {
                    json = Crypt.DecryptString(json, Salt);
                }

                System.Runtime.Serialization.Json.DataContractJsonSerializer jsonSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(StoreData));
                
                var ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(json));

                retData = (StoreData)jsonSer.ReadObject(ms);
                ms.Close();
            }
            catch(FormatException fe)
            {
                JUtil.debug(fe);
            }
            catch(System.Security.Cryptography.CryptographicException e)
            {
                JUtil.debug(e);
            }
            catch (System.Runtime.Serialization.SerializationException se) when (!crypted)
            {
                // 平文としても読めないデータは読み直しても変わらないため、空のデータから始める
                JUtil.debug(se);
                return new StoreData();
            }
            catch (Exception e)
            {
                JUtil.debug(e);
            }
            return retData;
        }

        /// <summary>
        /// Encrypted first, then plain text. Data is assigned only when a load succeeds, so a
        /// failed attempt never replaces loaded data with null.
        /// </summary>
        private void LoadData()
        {
            var d = _LoadData(true);
            if (d == null)
            {
                d = _LoadData(false);
            }
            if (d != null)
            {
                Data = d;
            }
        }

        /// <summary>
        /// Serializes the whole store each time. Whether it is encrypted follows JConst.CRYPT_DATA,
        /// and LoadData reads either form.
        /// </summary>
        public void save()
        {
            string json = "";

            System.Runtime.Serialization.Json.DataContractJsonSerializer jsonSer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(StoreData));
            var ms = new System.IO.MemoryStream();

            jsonSer.WriteObject(ms, Data);

            json = Encoding.UTF8.GetString(ms.ToArray());
            if (JConst.CRYPT_DATA)
            {
                json = Crypt.EncryptString(json, Salt);
            }
            Jet.Properties.Settings.Default.d = json;
            Jet.Properties.Settings.Default.Save();
        }

    }
}
