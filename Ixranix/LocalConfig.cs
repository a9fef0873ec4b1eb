/*
 * Application settings held in memory with defaults, and saved by Flush as one JSON document at
 * FileName. Flush serializes the whole object with Newtonsoft.Json, deletes any file already at
 * that path and writes the new text. It returns false when serialization fails, when the target
 * directory does not exist, or when the write throws. FileConfig is one of the nested settings
 * objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Ixranix
{
    public class LocalConfig
    {
        /// <summary>
        /// configFile is stored only as FileName, the path that Flush writes to; nothing is read
        /// from it here.
        /// </summary>
        public LocalConfig(string configFile)
        {
            TestSelectionDict = new Dictionary<string, List<int>>();
            FileName = configFile;
            ShowWelcomeWin = false;
            AutoExtract = false;
            AutoUpdate = true;
            Lang = "";
            ReportFormat = ReportFormats.PDF;
            LicenseSetting = new LicenseConfig();
            WaferMapSetting = new MapConfig();
            ExtractionSetting = new ExtractConfig();
            FileSetting = new FileConfig();
            DataProcessManager = new Dictionary<string, DataOperation>();
        }

        public string FileName { get; set; }
        public bool ShowWelcomeWin { get; set; }
        public bool AutoExtract { get; set; }
        public bool AutoUpdate { get; set; }
        public string Lang { get; set; }
        public ReportFormats ReportFormat { get; set; }
        public LicenseConfig LicenseSetting { get; set; }
        public MapConfig WaferMapSetting { get; set; }
        public ExtractConfig ExtractionSetting { get; set; }
        public FileConfig FileSetting { get; set; }
        public Dictionary<string,DataOperation> DataProcessManager { get; set; }
        /// <summary>
        /// This is a public field rather than a property; Json.NET serializes public fields by
        /// default, so it is still saved by Flush.
        /// </summary>
        public Dictionary<string, List<int>> TestSelectionDict;

        /// <summary>
        /// Flush local config to disk file. It should be called when any modification happened.
        /// </summary>
        public bool Flush()
        {
            bool re = true;

            string json;
            try
            {
                // The whole object is serialized, FileName included, so the saved JSON records its
                // own path.
                json = JsonConvert.SerializeObject(this);
            }
            catch (Exception)
            {
                // On a serialization failure nothing on disk is touched.
                return false;
            }
            string path = Path.GetDirectoryName(FileName);
            if (Directory.Exists(path))
            {
                // Delete the file if it exists.
                if (File.Exists(FileName))
                {
                    // The old file is removed before the new one is created. File.CreateText is
                    // outside the try, so an exception it throws reaches the caller instead of
                    // producing false.
                    File.Delete(FileName);
                }
                StreamWriter sw = File.CreateText(FileName);
                try
                {
                    sw.Write(json);
                    re = true;
                }
                catch (Exception)
                {
                    re = false;
                }
                finally
                {
                    // Runs whether or not Write threw, so the file handle is released in both
                    // cases.
                    sw.Close();
                    sw.Dispose();
                }
            }
            else
            {
                // A missing directory is not created; Flush only reports false.
                re = false;
            }
            return re;
        }
    }

    /// <summary>
    /// Texts for the file outputs; FilterFileMsg is the status text shown while the tests for a
    /// map file are chosen.
    /// </summary>
    public class FileConfig
    {
        public FileConfig()
        {
            this.FilterFileMsg = "Choose the tests for the map file...";
        }

        public string FilterFileMsg { get; set; }
    }

}
