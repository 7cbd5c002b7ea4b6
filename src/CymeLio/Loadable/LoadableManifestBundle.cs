/*
 * One bundle entry of a manifest. meta writes uid and version as "uid,version", and setting meta
 * parses them back. multires is not part of meta, so a bundle made by FromMeta has it false.
 */
using System;
using System.Linq;

namespace CymeLio.Loadable
{
    public class LoadableManifestBundle
    {
        const string DELIMITER = ",";

        public string uid;
        public int version;
        public bool multires;

        public string meta
        {
            get { return string.Format("{0}{1}{2}", uid, DELIMITER, version); }
            set
            {
                // Null, empty or comma-less values, or values that do not split into exactly two
                // fields, leave the fields unchanged; e.g. "ui, 4" gives uid "ui" and version 4,
                // while a non-numeric version throws from int.Parse.
                if (value != null && value != string.Empty && value.Contains(DELIMITER))
                {
                    string[] oFields = value.Split(new[]{DELIMITER},StringSplitOptions.None);

                    if (oFields.Length == 2)
                    {
                        uid = oFields[0].Trim();
                        version = int.Parse(oFields[1].Trim());
                    }

                }

            }
        }

        public string fileName
        {
            get
            {
                // Lower-cased, with the current quality name added when multires, e.g. uid "UI" at
                // quality "High" gives "ui.high".
                return (uid + (multires ? "."+QualityManager.instance.profile.quality.name : "")).ToLower();
            }
        }

        public LoadableManifestBundle()
        {
            
        }

        public LoadableManifestBundle(string pUid,int pVersion = 0, bool pMultiRes = false)
        {
            uid = pUid;
            version = pVersion;
            multires = pMultiRes;
        }

        public static LoadableManifestBundle FromMeta(string pMetaData)
        {
            return new LoadableManifestBundle
            {
                meta = pMetaData
            };
        }


    }
}
