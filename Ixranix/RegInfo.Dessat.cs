/*
 * Wraps Windows registry access so keys can be opened or created from path strings like
 * "HKCU\Software\X", whose first segment names a root hive by a short abbreviation. The
 * string-based methods map that abbreviation to a Registry root, then walk the remaining
 * backslash-separated segments one level at a time, opening each writable and, in the create
 * variants, creating any missing level. RegisterDessatAsDefaultStdfTool builds on these helpers to
 * write application, ProgID and extension keys under HKCR so that .log, .stdf and .semi files open
 * in Dessat.exe.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Security.AccessControl;

namespace Ixranix {
    /// <summary>
    /// Holds no state; each method works only on the keys and strings passed to it, so one instance
    /// can serve any number of calls.
    /// </summary>
    public class RegInfo {
        public bool RegKeyExists(RegistryKey ParentKey, string SubKey) {
            // Opens read-only just to test presence; OpenSubKey returns null for a missing subkey,
            // and that null is the only signal used here.
            if (ParentKey.OpenSubKey(SubKey, false) == null) {
                return false;
            }
            else
                return true;

        }

        public RegistryKey RegOpenSubKey(RegistryKey ParentKey, string SubKey) {
            // Opens with write access, so callers can set values and create children through the
            // returned key; returns null if the subkey is absent.
            return ParentKey.OpenSubKey(SubKey, true);
        }
        private RegistryKey OpenExistingKey(string regStr) {
            string[] regStrs = regStr.Split('\\');
            RegistryKey pkey = null;
            if (regStrs.Length > 0) {
                // ToUpper makes the match case-insensitive, so "hkcu" and "HKCU" both select
                // Registry.CurrentUser; any other first segment leaves pkey null.
                switch (regStrs[0].ToUpper()) {
                    case "HKLM":
                        pkey = Registry.LocalMachine;
                        break;
                    case "HKCR":
                        pkey = Registry.ClassesRoot;
                        break;
                    case "HKCU":
                        pkey = Registry.CurrentUser;
                        break;
                    case "HKU":
                        pkey = Registry.Users;
                        break;
                    case "HKCC":
                        pkey = Registry.CurrentConfig;
                        break;


                }
                // Strips the hive prefix to get the relative path, e.g. "HKLM\Software\X" becomes
                // "Software\X", which OpenSubKey accepts as a multi-level path in one call.
                string newstr = regStr.Replace(regStrs[0] + "\\", "");
                if (RegKeyExists(pkey, newstr)) {
                    pkey = pkey.OpenSubKey(newstr, true);
                    return pkey;
                }

                else {
                    return null;
                }
            }
            return null;
        }
        public RegistryKey RegCreateSubKey(RegistryKey ParentKey, string SubKey) {
            // An existing key is reopened writable through RegOpenSubKey; otherwise CreateSubKey
            // makes it.
            if (RegKeyExists(ParentKey, SubKey)) {
                return RegOpenSubKey(ParentKey, SubKey);
            }
            else {
                return ParentKey.CreateSubKey(SubKey);

            }

        }
        public RegistryKey RegOpenKey(string RegKeyString) {
            string[] RegsString = RegKeyString.Split('\\');
            RegistryKey ParentKey = null;
            if (RegsString.Length > 0) {
                switch (RegsString[0].ToUpper()) {
                    case "HKLM":
                        ParentKey = Registry.LocalMachine;
                        break;
                    case "HKCR":
                        ParentKey = Registry.ClassesRoot;
                        break;
                    case "HKCU":
                        ParentKey = Registry.CurrentUser;
                        break;
                    case "HKU":
                        ParentKey = Registry.Users;
                        break;
                    case "HKCC":
                        ParentKey = Registry.CurrentConfig;
                        break;


                }
                // Starts at index 1 because index 0 is the hive; "HKCU\Software\A" opens Software,
                // then A from it. A missing level sets ParentKey to null and ends the walk, so
                // null is returned; a bare hive string skips the loop and returns the root.
                for (int i = 1; i < RegsString.Length; i++) {
                    ParentKey = RegOpenSubKey(ParentKey, RegsString[i]);
                    if (ParentKey == null)
                        break;
                }

                return ParentKey;
            }
            return null;
        }


        public RegistryKey RegCreateKey(string RegKeyString) {
            string[] RegsString = RegKeyString.Split('\\');
            RegistryKey ParentKey = null;
            if (RegsString.Length > 0) {
                switch (RegsString[0].ToUpper()) {
                    case "HKLM":
                        ParentKey = Registry.LocalMachine;
                        break;
                    case "HKCR":
                        ParentKey = Registry.ClassesRoot;
                        break;
                    case "HKCU":
                        ParentKey = Registry.CurrentUser;
                        break;
                    case "HKU":
                        ParentKey = Registry.Users;
                        break;
                    case "HKCC":
                        ParentKey = Registry.CurrentConfig;
                        break;


                }
                // Each level is opened if present, else created, so the whole chain exists
                // afterwards; "HKLM\Software\New\Sub" creates New and Sub when neither exists and
                // returns Sub.
                for (int i = 1; i < RegsString.Length; i++) {
                    RegistryKey k = RegOpenSubKey(ParentKey, RegsString[i]);
                    if (k == null) {
                        ParentKey = RegCreateSubKey(ParentKey, RegsString[i]);
                    }
                    else {
                        ParentKey = k;
                    }

                }


                return ParentKey;
            }
            return null;


        }
        /// <summary>
        /// Same walk as the one-argument overload; a call passing one string resolves to that
        /// overload, so this one runs only when AllUserAccess is given explicitly.
        /// </summary>
        public RegistryKey RegCreateKey(string RegKeyString, bool AllUserAccess = false) {
            string[] RegsString = RegKeyString.Split('\\');
            RegistryKey ParentKey = null;
            if (RegsString.Length > 0) {
                switch (RegsString[0].ToUpper()) {
                    case "HKLM":
                        ParentKey = Registry.LocalMachine;
                        break;
                    case "HKCR":
                        ParentKey = Registry.ClassesRoot;
                        break;
                    case "HKCU":
                        ParentKey = Registry.CurrentUser;
                        break;
                    case "HKU":
                        ParentKey = Registry.Users;
                        break;
                    case "HKCC":
                        ParentKey = Registry.CurrentConfig;
                        break;


                }
                for (int i = 1; i < RegsString.Length; i++) {
                    RegistryKey k = RegOpenSubKey(ParentKey, RegsString[i]);
                    if (k == null) {
                        ParentKey = RegCreateSubKey(ParentKey, RegsString[i]);
                    }
                    else {
                        ParentKey = k;
                    }
                    if (AllUserAccess) {
                        // The rule goes only on the final key: for "HKLM\Software\App" (three
                        // segments) that is i == 2.
                        if (i == RegsString.Length - 1) {
                            RegistrySecurity rs = new RegistrySecurity();
                            // Grants Everyone full control, with ContainerInherit and
                            // ObjectInherit so subkeys created below inherit it.
                            RegistryAccessRule rule = new RegistryAccessRule("EVERYONE",
RegistryRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                            PropagationFlags.None, AccessControlType.Allow);
                            rs.AddAccessRule(rule);
                            ParentKey.SetAccessControl(rs);
                        }
                    }

                }


                return ParentKey;
            }
            return null;


        }
        public RegistryKey RegCreateSubKeys(RegistryKey ParentKey, string SubKeys) {
            string[] SubKeyStrs = SubKeys.Split('\\');
            if (SubKeyStrs.Length > 0) {
                // Creates or opens each level beneath ParentKey in turn, so "shell\open\command"
                // yields the command key three levels down.
                for (int i = 0; i < SubKeyStrs.Length; i++) {
                    ParentKey = RegCreateSubKey(ParentKey, SubKeyStrs[i]);
                }
            }
            return ParentKey;
        }
        public void RegisterDessatAsDefaultStdfTool(string DessatInstallPath, bool AppType) {
            // Normalises the folder so file names can be appended directly: "C:\Tools" becomes
            // "C:\Tools\" and Cmd becomes "\"C:\Tools\Dessat.exe\" \"%1\"", where the shell
            // replaces %1 with the opened file's path.
            if (!DessatInstallPath.EndsWith("\\"))
                DessatInstallPath = DessatInstallPath + "\\";
            string StdfIcoPath = "\"" + DessatInstallPath + "stdfico.ico" + "\"";
            string Cmd;
            Cmd = "\"" + DessatInstallPath + "Dessat.exe\"" + " \"%1\"";
            string SoftwareIdentify = "Dessat STDF Tool";
            RegInfo regInfo = new RegInfo();

            // Registers the executable under HKCR\Applications with a display name, icon and open
            // command; this part is skipped if the key comes back null.
            RegistryKey RegistryApp = regInfo.RegCreateKey("HKCR\\Applications\\" + SoftwareIdentify) as RegistryKey;
            if (RegistryApp != null) {
                RegistryApp.SetValue("", "Dessat STDF Tool");

                regInfo.RegCreateSubKey(RegistryApp, "DefaultIcon").SetValue("", StdfIcoPath);

                regInfo.RegCreateSubKeys(RegistryApp, @"shell\open\command").SetValue("", Cmd);
            }

            // Sets the default value of the logfile, stdffile and semifile keys to the identifier
            // string.
            regInfo.RegCreateKey("HKCR\\logfile").SetValue("", SoftwareIdentify);
            regInfo.RegCreateKey("HKCR\\stdffile").SetValue("", SoftwareIdentify);
            regInfo.RegCreateKey("HKCR\\semifile").SetValue("", SoftwareIdentify);
            // Gives the identifier its own ProgID key whose open verb runs Cmd; the extension keys
            // below point at this key by name.
            regInfo.RegCreateSubKeys(regInfo.RegCreateKey("HKCR\\" + SoftwareIdentify), @"shell\open\command").SetValue("", Cmd);

            //XX格式的可视化文件与相应的分析程序绑定啊
            regInfo.RegCreateKey(@"HKCR\.log").SetValue("", SoftwareIdentify, RegistryValueKind.String);
            // An extension's default value names its ProgID, so opening a .stdf file resolves to
            // HKCR\Dessat STDF Tool\shell\open\command.
            regInfo.RegCreateKey(@"HKCR\.stdf").SetValue("", SoftwareIdentify, RegistryValueKind.String);
            regInfo.RegCreateKey(@"HKCR\.semi").SetValue("", SoftwareIdentify, RegistryValueKind.String);


        }

    }
}
