/*
 * Loads an INI-style driver setup file into an in-memory list of sections, each holding its
 * key/value pairs in file order, and answers lookups from that list. ReadIniFile must run before
 * any lookup, because the lookups only scan what it has loaded. GetUSBHardwareID chains the
 * lookups. It reads the comma-separated manufacturer list from the Manufacturer section and
 * derives the model sections to search from it. It then finds the quoted model key there and
 * extracts the USBPRINT hardware ID from its value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace TPCLDrvSetup
{
    public class TPCLDrvIniFile
    {
        public string filePath;

        private class Section
        {
            public string Name
            {
                get;
                set;
            }
            public List<Parameter> ParamList
            {
                get;
                set;
            }

            public Section()
            {
                ParamList = new List<Parameter>();
            }
        }

        private class Parameter
        {
            public string Key
            {
                get;
                set;
            }
            public string Value
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Sections are kept in file order, and duplicate section names are stored as separate
        /// entries, which GetPrivateProfileStrings merges.
        /// </summary>
        private List<Section> IniData = new List<Section>();

        public TPCLDrvIniFile(string filePath)
        {
            this.filePath = filePath;
        }

        public bool ReadIniFile()
        {
            try
            {
                // Each call appends to IniData without clearing it, so reading twice duplicates
                // every section.
                using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
                {
                    /* 入力ストリームから1行ずつ読み込む */
		            string line = "";
                    while((line = sr.ReadLine()) != null)
                    {
                        // Only a whole line that starts with '[' and ends with ']' opens a
                        // section; a trailing space makes it an ordinary line.
                        if (Regex.IsMatch(line, @"^\[.*\]$"))
                        {
			                /* セクションの処理 */
			                Section section = new Section();
			                // Strips every leading '[' and every trailing ']', so [[A]] becomes A.
			                section.Name = ((line.TrimStart('[')).TrimEnd(']'));
                            IniData.Add(section);
                        }
			            else if(Regex.IsMatch(line , @"^.*=.*$") && IniData.Count > 0)
			            {
			                /* パラメータの処理 */
			                string[] keyvalue = line.Split('=');
			                // Keys and values keep their spaces, and text after a second '=' is
			                // dropped: X=a=b stores key X with value a. Lines before the first
			                // section never reach here.
			                if(keyvalue.Length >= 2)
			                {
                                Parameter param = new Parameter();
                                param.Key = keyvalue[0];
                                param.Value = keyvalue[1];
                                IniData[IniData.Count - 1].ParamList.Add(param);
			                }
			            }
		            }
                }
                return true;
            }
            catch (Exception)
            {
                // Any read error gives false, but sections parsed before the error stay loaded.
                return false;
            }
        }


        public string this[string section, string key, string defaultvalue]
        {
            get { return GetPrivateProfileString(section, key, defaultvalue); }
        }

        /// <summary>
        /// Returns null rather than an empty array when nothing matches.
        /// </summary>
        public string[] this[string section, string key]
        {
            get { return GetPrivateProfileStrings(section, key); }
        }


        public string[] GetPrivateProfileStrings(string section, string key)
        {
            List<string> value_buffer = new List<string>();
            // Section and key matching is exact and case-sensitive, and values are collected from
            // every section of that name in file order.
            foreach (Section sec in IniData)
            {
                if (sec.Name.Equals(section))
                {
                    foreach (Parameter param in sec.ParamList)
                    {
                        if (param.Key.Equals(key))
                        {
                            value_buffer.Add(param.Value);
                        }
                    }
                }
            }
            if (value_buffer.Count > 0)
            {
                return value_buffer.ToArray();
            }
            else
            {
                /* 未発見 */
                return null;
            }
        }

        public string GetPrivateProfileString(string section,
                               string key,
                               string defaultvalue)
        {
            // Returns the value of the first matching key in file order, so a later duplicate key
            // is never seen; defaultvalue is returned only when no match exists.
            foreach (Section sec in IniData)
            {
                if (sec.Name.Equals(section))
                {
                    foreach (Parameter param in sec.ParamList)
                    {
                        if (param.Key.Equals(key))
                        {
                            return param.Value;
                        }
                    }
                }
            }
            return defaultvalue;
        }

        public bool CheckModelName(string model)
        {
            foreach (Section sec in IniData)
            {
                foreach (Parameter param in sec.ParamList)
                {
                    // Searches the keys of every section after removing surrounding double quotes,
                    // so key "ABC" matches model ABC.
                    if (param.Key.Trim('\"').Equals(model))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// メーカーを取得する
        /// </summary>
        /// <returns>null:メーカーが取得できない場合</returns>
        private string[] GetManufacturers()
        {
            /* メーカー取得 */
            /*--SOLVIMEX TECの場合--*/
            string manufacturer = this["Manufacturer", "\"SOLVIMEX TEC\"", string.Empty];
            // An empty value counts as missing, so the second quoted key is tried; only the first
            // value found is used.
            if (string.IsNullOrEmpty(manufacturer))
            {
                /*--TECの場合--*/
                manufacturer = this["Manufacturer", "\"TEC\"", string.Empty];
                if (string.IsNullOrEmpty(manufacturer))
                {
                    /*--一致せず--*/
                    return null;
                }
            }

            /* メーカーリスト作成 */
            return manufacturer.Split(',');
        }

        /// <summary>
        /// モデルに応じたUSB HardwareIDを取得する
        /// </summary>
        /// <param name="model">一致するモデル名</param>
        /// <returns>USB HardwareID</returns>
        public string GetUSBHardwareID(string model)
        {
            /* メーカー取得 */
            string[] manufacturers = GetManufacturers();
            if (manufacturers == null)
            {
                return string.Empty;
            }

            /* モデル取得 */
            string subsection = string.Empty;
            // Sections are searched in list order and the method returns at the first hardware ID
            // found, so an earlier section wins over a later decorated one.
            foreach (string manufacturer in manufacturers)
            {
                string sec = manufacturer;
                /* サブセクションの処理 */
                if (!string.IsNullOrEmpty(subsection))
                {
                    sec = subsection + manufacturer;
                }
                // The names after the first decorate it, e.g. TEC,NTamd64 gives [TEC.NTamd64].
                subsection = manufacturers[0] + ".";
                /* セクションがモデルと一致するものを取得 */
                string[] values = this[sec, "\"" + model + "\""];
                // The model is wrapped in double quotes because keys are stored as written, quotes
                // included.
                if (values != null)
                {
                    foreach (string value in values)
                    {
                        /* USB HardwareID 取得*/
                        /*--formatがUSBPRINT\**\*,[general]の場合--*/
                        Match match = Regex.Match(value, @"USBPRINT\\.*?(,)");
                        // Lazy match up to the first comma after USBPRINT\: the value
                        // Install,USBPRINT\ABC,general gives USBPRINT\ABC once the comma is
                        // trimmed.
                        if (!string.IsNullOrEmpty(match.Value))
                        {
                            return match.Value.TrimEnd(',');
                        }
                        /*--formatがUSBPRINT\VID_0E8C&PID_007A&TMSEL_28230528=28230528,[general]の場合--*/
                        else
                        {
                            // With no comma after the ID, everything from USBPRINT\ to the end is
                            // taken; this covers lines the parser cut at their second '=', which
                            // drops the trailing =value part.
                            Match match2 = Regex.Match(value, @"USBPRINT\\.*$");
                            if (!string.IsNullOrEmpty(match2.Value))
                            {
                                return match2.Value;
                            }
                        }
                    }
                }
            }

            // Returns an empty string, not null, when no manufacturer, model section or USBPRINT
            // ID is found.
            return string.Empty;
        }

    }
}
