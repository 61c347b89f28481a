/*
 * Stores launcher settings as UTF-8 XML under the local AppData folder through XmlSerializer. Load
 * deserializes an existing file into context.ConfigFile. When no file exists, Initialize creates a
 * fresh instance with a new GUID and writes it at once. Before writing, Save copies the version,
 * the directory and the launcher version from context.Response when an API response is present, so
 * those values are current only after the version API job has run.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;


namespace Launcher
{
    public class ConfigFile
    {
        /// <summary>
        /// Stays Guid.Empty until Initialize assigns a new one, and a loaded file keeps whatever
        /// GUID it stored.
        /// </summary>
        public System.Guid LauncherGuid = System.Guid.Empty;
        //現在保存されてるゲームのバージョンコード
        //Contextでは設定しない
        public int ClientVersionCode = -1;
        /// <summary>
        /// Must stay parseable by System.Version, because the game version check builds a Version
        /// from it.
        /// </summary>
        public string ClientVersion = "0.0.0";
        
        public string LauncherVersionCodeOverWrite = "0.0.0";
        public string PassCodeOverWrite = string.Empty;
        public string nextDownloadLauncherVersion = string.Empty;
        public string nextDownloadGameVersion = string.Empty;

        /// <summary>
        /// XmlSerializer writes these public fields, and an element missing from the XML leaves the
        /// default shown here in place.
        /// </summary>
        public string saveDirectory = CONST.DEFAULTDIRECTORY_NAME;

        public static void Initialize(Context context)
        {
            context.ConfigFile = new ConfigFile();
            context.ConfigFile.LauncherGuid = System.Guid.NewGuid();
            Save(context);
        }

        //コンフィグファイルを読み込み
        public static void Load(Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            var fullPath = GetFullPath();

            //コンフィグファイルがあったら読み込んで終了
            if (File.Exists(fullPath))
            {
                var serializer = new XmlSerializer(typeof(ConfigFile));
                using (var sr = new StreamReader(fullPath, new UTF8Encoding(false)))
                using (var reader = XmlReader.Create(sr))
                {
                    // Replaces the whole ConfigFile object. Malformed XML comes out of
                    // XmlSerializer as InvalidOperationException, which JobManager answers by
                    // calling Initialize.
                    context.ConfigFile = (ConfigFile)serializer.Deserialize(reader);
                }
            }
            else
            {
                Initialize(context);
            }
        }

        //コンフィグファイルを保存
        public static void Save(Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }


            //初期化
            if (context.Response != null)
            {
                // GetClientVersion returns the same Response object, so this stores the response
                // id.
                context.ConfigFile.ClientVersionCode = context.GetClientVersion().id;
                context.ConfigFile.ClientVersion = context.Response.clientVersion;
                context.ConfigFile.saveDirectory = context.selectDirectory;
                context.ConfigFile.LauncherVersionCodeOverWrite = context.Response.launcherVersion;
            }

            var fullPath = GetFullPath();
            // Creates the config folder on the first save, since StreamWriter cannot create
            // missing directories.
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));

            var serializer = new XmlSerializer(typeof(ConfigFile));
            using (var sw = new StreamWriter(fullPath, false, new UTF8Encoding(false)))
            {
                serializer.Serialize(sw, context.ConfigFile);
            }
        }
        static string GetFullPath()
        {
            // CORP_NAME already starts with a backslash, so the raw string holds a doubled
            // separator, which Path.GetFullPath collapses.
            return Path.GetFullPath(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + CONST.CORP_NAME + "\\" + "Fenvavio Launchar"
                + "\\" + CONST.CONFIGFILE_NAME);
        }
    }
}
