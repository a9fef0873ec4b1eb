/*
 * Keeps license registration data in the Windows registry and registers file-type associations
 * there. Path strings are split on a separator from the string table: the first segment is matched
 * to a hive by GetRootKey, and the remaining segments are opened or created one level at a time.
 * WriteRegistration, reached through InitR, builds a chain of subkeys under a base key that must
 * already exist, then stores the data bytes and transformed pieces of a dash-separated license
 * key. ReadRegistrationData and ReadRegistrationKey, reached through FetchR and FetchS, walk the
 * same chain and check each level before opening it. When a level is missing they return an empty
 * array or an empty string.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Strings = StringTable.StringTable;

namespace Ixranix
{
    public class RegInfo
    {
        /// <summary>
        /// Opens read-only, so the test works even where write access is denied; a null parent
        /// throws rather than returning false.
        /// </summary>
        bool SubKeyExists(RegistryKey parent, string name)
        {
            RegistryKey key = parent.OpenSubKey(name, false);
            if (key == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns null when the subkey is absent, which callers use as the signal to create it.
        /// </summary>
        RegistryKey OpenWritable(RegistryKey parent, string name)
        {
            return parent.OpenSubKey(name, true);
        }

        /// <summary>
        /// Checks for the key before creating it, so an existing key is opened for writing instead
        /// of being recreated.
        /// </summary>
        RegistryKey OpenOrCreate(RegistryKey parent, string name)
        {
            if (SubKeyExists(parent, name))
            {
                return OpenWritable(parent, name);
            }
            else
            {
                return parent.CreateSubKey(name);
            }
        }

        /// <summary>
        /// The name is upper-cased first, so the match ignores case. Any name that matches none of
        /// the five table entries gives null, and the path walkers then pass that null on as a
        /// parent.
        /// </summary>
        RegistryKey GetRootKey(string rootName)
        {
            string name = rootName.ToUpper();
            if (name == Strings.Lookup(86138))
            {
                return Registry.ClassesRoot;
            }
            else if (name == Strings.Lookup(86176))
            {
                return Registry.CurrentUser;
            }
            else if (name == Strings.Lookup(86214))
            {
                return Registry.LocalMachine;
            }
            else if (name == Strings.Lookup(86254))
            {
                return Registry.Users;
            }
            else if (name == Strings.Lookup(86278))
            {
                return Registry.CurrentConfig;
            }
            return null;
        }

        /// <summary>
        /// Opens each segment for writing in turn and stops at the first one that is missing. For
        /// example, with a path made of a hive, A and B, it opens A under the hive and then B under
        /// A; if A is absent the result is null.
        /// </summary>
        RegistryKey OpenKeyPath(string path)
        {
            string[] parts = path.Split(Strings.Lookup(3608).ToCharArray());
            RegistryKey key = null;
            if (parts.Length > 0)
            {
                key = GetRootKey(parts[0]);

                for (int i = 1; i < parts.Length; i++)
                {
                    key = OpenWritable(key, parts[i]);
                    if (key == null)
                    {
                        break;
                    }
                }
                return key;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Removes the hive segment and the separator after it, then opens the remaining subpath
        /// with a single call. If that opening throws, for instance because write permission is
        /// lacking, the result is null.
        /// </summary>
        RegistryKey OpenExistingKeyPath(string path)
        {
            string[] parts = path.Split(Strings.Lookup(3608).ToCharArray());
            RegistryKey key = null;
            if (parts.Length > 0)
            {
                key = GetRootKey(parts[0]);

                string subPath = path.Replace(parts[0] + Strings.Lookup(3608), "");
                if (SubKeyExists(key, subPath))
                {
                    try
                    {
                        key = key.OpenSubKey(subPath, true);
                        return key;
                    }
                    catch (Exception) { return null; }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Works like OpenKeyPath, except that a missing segment is created instead of ending the
        /// walk. The returned key is therefore the deepest level, whether it already existed or was
        /// just created.
        /// </summary>
        RegistryKey CreateKeyPath(string path)
        {
            string[] parts = path.Split(Strings.Lookup(3608).ToCharArray());
            RegistryKey key = null;
            if (parts.Length > 0)
            {
                key = GetRootKey(parts[0]);

                for (int i = 1; i < parts.Length; i++)
                {
                    RegistryKey child = OpenWritable(key, parts[i]);
                    if (child == null)
                    {
                        key = OpenOrCreate(key, parts[i]);
                    }
                    else
                    {
                        key = child;
                    }
                }
                return key;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Walks a path relative to the given key rather than to a hive, opening or creating every
        /// segment, and returns the last one.
        /// </summary>
        RegistryKey CreateSubKeyPath(RegistryKey parent, string path)
        {
            string[] parts = path.Split(Strings.Lookup(3608).ToCharArray());
            if (parts.Length > 0)
            {
                for (int i = 0; i < parts.Length; i++)
                {
                    parent = OpenOrCreate(parent, parts[i]);
                }
            }
            return parent;
        }

        void RegisterFileType(string folder, bool useDefault)
        {
            // Appending the separator keeps the folder and the suffix from running together when
            // the commands are built.
            if (!folder.EndsWith(Strings.Lookup(3608)))
            {
                folder += Strings.Lookup(3608);
            }

            // Each command puts the folder between a shared prefix and its own suffix from the
            // string table.
            string iconCommand = Strings.Lookup(86320) + folder + Strings.Lookup(86326);

            string openCommand;
            openCommand = openCommand = Strings.Lookup(86320) + folder + Strings.Lookup(86368);

            if (!useDefault)
                openCommand = Strings.Lookup(86320) + folder + Strings.Lookup(86368);

            string progId = Strings.Lookup(86400);
            RegInfo reg = new RegInfo();
            // The helpers keep no state, so a fresh instance behaves the same as this one.
            RegistryKey typeKey = reg.CreateKeyPath(Strings.Lookup(86426) + progId);

            RegistryKey extKey;
            // If the type key cannot be reached, its description, icon and command are skipped,
            // but the extension keys below are still written.
            if (typeKey != null)
            {
                // An empty value name sets the key's default, unnamed value.
                typeKey.SetValue("", Strings.Lookup(86466));
                RegistryKey iconKey = reg.OpenOrCreate(typeKey, Strings.Lookup(86520));
                iconKey.SetValue("", iconCommand);
                RegistryKey commandKey = reg.CreateSubKeyPath(typeKey, Strings.Lookup(86546));
                commandKey.SetValue("", openCommand);
            }

            // The first three keys have their default value pointed at progId; the last three
            // store progId under a named value instead.
            extKey = reg.CreateKeyPath(Strings.Lookup(86586));
            extKey.SetValue("", progId);

            extKey = reg.CreateKeyPath(Strings.Lookup(86636));
            extKey.SetValue("", progId);

            extKey = reg.CreateKeyPath(Strings.Lookup(86684));
            extKey.SetValue("", progId);

            extKey = reg.CreateKeyPath(Strings.Lookup(86736));
            extKey.SetValue(Strings.Lookup(86906), progId);

            extKey = reg.CreateKeyPath(Strings.Lookup(86922));
            extKey.SetValue(Strings.Lookup(86906), progId);

            extKey = reg.CreateKeyPath(Strings.Lookup(87090));
            extKey.SetValue(Strings.Lookup(86906), progId);
        }

        /// <summary>
        /// The base key must already exist and open for writing; when it does not, nothing is
        /// written and an exception is thrown.
        /// </summary>
        void WriteRegistration(string licenseKey, byte[] data)
        {
            RegistryKey baseKey = OpenExistingKeyPath(Strings.Lookup(87262));
            if (null != baseKey)
            {
                RegistryKey vendorKey = OpenOrCreate(baseKey, Strings.Lookup(87338));
                vendorKey.SetValue(Strings.Lookup(87386), Strings.Lookup(87408));
                vendorKey.SetValue(Strings.Lookup(87432), Strings.Lookup(87450));
                Microsoft.Win32.RegistryKey productKey = OpenOrCreate(vendorKey, Strings.Lookup(87458));
                Microsoft.Win32.RegistryKey versionKey = OpenOrCreate(productKey, Strings.Lookup(58194));
                versionKey.SetValue(Strings.Lookup(87474), Strings.Lookup(87494));
                versionKey.SetValue(Strings.Lookup(87566), DateTime.Now);
                Microsoft.Win32.RegistryKey dataKey = OpenOrCreate(versionKey, Strings.Lookup(87588));
                dataKey.SetValue(Strings.Lookup(87612), (byte)1);
                dataKey.SetValue(Strings.Lookup(87628), data);
                dataKey.SetValue(Strings.Lookup(87646), Strings.Lookup(50942));
                Microsoft.Win32.RegistryKey stateKey = OpenOrCreate(versionKey, Strings.Lookup(87656));
                stateKey.SetValue(Strings.Lookup(87668), (byte)0);
                stateKey.SetValue(Strings.Lookup(87680), Strings.Lookup(87698));
                Microsoft.Win32.RegistryKey keyPartsKey = OpenOrCreate(versionKey, Strings.Lookup(87730));
                // Splitting on '-' gives the key's groups. For example, "ABCDE-FGHIJ" gives
                // parts[0] = "ABCDE" and parts[1] = "FGHIJ".
                string[] parts = licenseKey.Split(new char[] { '-' });

                var shifter = new Characia();
                if (parts.Length >= 2)
                {
                    keyPartsKey.SetValue(Strings.Lookup(87746), shifter.ShiftStringForward(parts[0]));
                    keyPartsKey.SetValue(Strings.Lookup(87764), shifter.ShiftStringForward(parts[1]));
                    // With the example key this stores the shifted form of "HIJ" + "BC" = "HIJBC",
                    // and the next line stores "GH" + "CDE" = "GHCDE". Both Substring calls need
                    // each of the first two groups to have at least 5 characters, or
                    // ArgumentOutOfRangeException is thrown.
                    keyPartsKey.SetValue(Strings.Lookup(87778), shifter.ShiftStringForward((parts[1].Substring(2, 3)) + (parts[0].Substring(1, 2))));
                    keyPartsKey.SetValue(Strings.Lookup(87794), shifter.ShiftStringForward((parts[1].Substring(1, 2)) + (parts[0].Substring(2, 3))));
                }

                // Only keys with six or more groups get this second subkey. The Substring calls
                // below need group 2 to have at least 5 characters, group 3 at least 3, and groups
                // 4 and 5 at least 4 each.
                if (parts.Length >= 6)
                {
                    Microsoft.Win32.RegistryKey extraPartsKey = OpenOrCreate(versionKey, Strings.Lookup(87808));
                    extraPartsKey.SetValue(Strings.Lookup(87824), shifter.ShiftStringForward(parts[2]));
                    extraPartsKey.SetValue(Strings.Lookup(87834), shifter.ShiftStringForward(parts[3]));
                    extraPartsKey.SetValue(Strings.Lookup(35458), shifter.ShiftStringForward(parts[4]));
                    extraPartsKey.SetValue(Strings.Lookup(35470), shifter.ShiftStringForward(parts[5]));
                    extraPartsKey.SetValue(Strings.Lookup(87850), shifter.ShiftStringForward((parts[2].Substring(2, 3)) + (parts[3].Substring(1, 2))));
                    extraPartsKey.SetValue(Strings.Lookup(87864), shifter.ShiftStringForward((parts[4].Substring(1, 3) + parts[5].Substring(2, 2))));
                }
                return;
            }
            else
            {
                throw new System.Exception(Strings.Lookup(87876));
            }
        }

        public void InitR(string s1, byte[] buff){
            WriteRegistration (s1, buff);
        }

        /// <summary>
        /// Each level is checked with SubKeyExists before OpenOrCreate is called, so reading never
        /// creates keys. If any level is missing, the empty array is returned. If the data key
        /// exists but has no such value, GetValue yields null and so does this method.
        /// </summary>
        byte[] ReadRegistrationData()
        {
            byte[] buff = new byte[] { };
            RegistryKey baseKey = OpenExistingKeyPath(Strings.Lookup(87978));
            if (null != baseKey)
            {
                if (SubKeyExists(baseKey, Strings.Lookup(87338)))
                {
                    RegistryKey vendorKey = OpenOrCreate(baseKey, Strings.Lookup(87338));
                    if (SubKeyExists(vendorKey, Strings.Lookup(87458)))
                    {
                        RegistryKey productKey = OpenOrCreate(vendorKey, Strings.Lookup(87458));
                        if (SubKeyExists(productKey, Strings.Lookup(58194)))
                        {
                            RegistryKey versionKey = OpenOrCreate(productKey, Strings.Lookup(58194));
                            if (SubKeyExists(versionKey, Strings.Lookup(87588)))
                            {
                                RegistryKey dataKey = OpenOrCreate(versionKey, Strings.Lookup(87588));
                                buff = (byte[])dataKey.GetValue(Strings.Lookup(87628));
                            }
                        }
                    }
                }
            }
            return buff;
        }

        /// <summary>
        /// The result is the shifted-back first group followed by the second, with the dashes
        /// dropped. When the second subkey exists, the shifted-back groups 2 to 5 are appended
        /// after that.
        /// </summary>
        string ReadRegistrationKey()
        {
            string rs = "";
            RegistryKey baseKey = OpenExistingKeyPath(Strings.Lookup(87978));
            if (baseKey != null && SubKeyExists(baseKey, Strings.Lookup(87338)))
            {
                RegistryKey vendorKey = OpenOrCreate(baseKey, Strings.Lookup(87338));
                if (SubKeyExists(vendorKey, Strings.Lookup(87458)))
                {
                    RegistryKey productKey = OpenOrCreate(vendorKey, Strings.Lookup(87458));
                    if (SubKeyExists(productKey, Strings.Lookup(58194)))
                    {
                        RegistryKey versionKey = OpenOrCreate(productKey, Strings.Lookup(58194));
                        // Any exception is swallowed, for example ShiftStringBack receiving null
                        // for a missing value. In that case rs keeps whatever it held before the
                        // failure, so a failure in the second subkey still returns groups 0 and 1.
                        try
                        {
                            if (SubKeyExists(versionKey, Strings.Lookup(87730)))
                            {
                                RegistryKey keyPartsKey = OpenOrCreate(versionKey, Strings.Lookup(87730));
                                rs = ShiftStringBack((string)keyPartsKey.GetValue(Strings.Lookup(87778)));
                                rs = ShiftStringBack((string)keyPartsKey.GetValue(Strings.Lookup(87794)));
                                rs = ShiftStringBack((string)keyPartsKey.GetValue(Strings.Lookup(87746)));
                                rs = rs + (ShiftStringBack((string)keyPartsKey.GetValue(Strings.Lookup(87764))));
                            }
                            if (SubKeyExists(versionKey, Strings.Lookup(87808)))
                            {
                                RegistryKey extraPartsKey = OpenOrCreate(versionKey, Strings.Lookup(87808));
                                string rsc = ShiftStringBack((string)extraPartsKey.GetValue(Strings.Lookup(87864)));
                                rsc = ShiftStringBack((string)extraPartsKey.GetValue(Strings.Lookup(87850)));
                                rsc = ShiftStringBack((string)extraPartsKey.GetValue(Strings.Lookup(87824)));
                                rsc = rsc + (ShiftStringBack((string)extraPartsKey.GetValue(Strings.Lookup(87834))));
                                rsc = rsc + (ShiftStringBack((string)extraPartsKey.GetValue(Strings.Lookup(35458))));
                                rsc = rsc + (ShiftStringBack((string)extraPartsKey.GetValue(Strings.Lookup(35470))));
                                rs = rs + rsc;
                            }
                        }
                        catch (System.Exception)
                        {

                        }
                    }
                }
            }
            return rs;
        }
        public byte[] FetchR()
        {
            return ReadRegistrationData();
        }

        public string FetchS()
        {
            return ReadRegistrationKey();
        }

        /// <summary>
        /// Lowers each character's code by one, so "B" becomes "A". The cast to byte keeps only the
        /// low 8 bits, so code points above 255 lose their high byte. A character with code 0
        /// becomes -1, which the default unchecked conversion turns into U+FFFF. A null argument
        /// makes ToArray throw ArgumentNullException.
        /// </summary>
        string ShiftStringBack(string text)
        {
            char[] chars = text.ToArray();
            for (int i = 0; i < chars.Length; i++)
            {
                char ch = chars[i];
                chars[i] = (char)((byte)ch - 1);
            }
            return new string(chars);
        }
    }
}
