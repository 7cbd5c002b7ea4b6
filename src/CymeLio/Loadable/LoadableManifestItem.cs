/*
 * One manifest item stored as a ':'-separated line: uid, location number, multires flag,
 * comma-joined tags, asset GUID, output extension and, for bundle items only, the bundle name.
 * ToString writes this line and Parse reads it back.
 */
using System;
using System.Collections.Generic;

namespace CymeLio.Loadable
{
    public class LoadableManifestItem
    {
        public enum Location
        {
            Resources,
            Bundle
        }

        const string DELIMITER = ":";
        const string DELIMITER_TAGS = ",";

        public Location location;
        public string uid;
        public bool multires;

        public string bundle;

        public string assetGUID;
        public string outputExtension;

        public List<string> tags = new List<string>();

        public LoadableManifestItem()
        {
            
        }

        public LoadableManifestItem(Location pType,string pPath,bool pMultires = false)
        {
            location = pType;
            uid = pPath;
            multires = pMultires;
            bundle = null;
            tags = new List<string>();
        }

        public override string ToString()
        {
            // Example: uid "hero", location Bundle, multires, tags a and b, GUID "g", extension
            // "png", bundle "chars" gives "hero:1:1:a,b:g:png:chars".
            var oReturn = uid + DELIMITER + ((int)location) + DELIMITER + ((multires)?1:0) + DELIMITER + string.Join(DELIMITER_TAGS,tags.ToArray()) + DELIMITER + assetGUID + DELIMITER + outputExtension;

            switch (location)
            {
                case Location.Resources:
                    break;
                case Location.Bundle:
                    oReturn += DELIMITER + bundle;
                    break;
                default:
                    break;
            }

			return oReturn;
		}

        public static LoadableManifestItem Parse(string pData)
        {
            LoadableManifestItem oReturn = null;

            if (pData != null)
            {
                string[] oFields  = pData.Split(new[] {DELIMITER}, StringSplitOptions.None);

                // Lines with fewer than six fields give null; the bundle field is optional, so
                // Resources items have six fields.
                if (oFields.Length >= 6)
                {
                    oReturn = new LoadableManifestItem();
                    oReturn.uid = oFields[0];
                    // A non-numeric location or multires field makes int.Parse throw instead of
                    // returning null.
                    oReturn.location = (Location)int.Parse(oFields[1]);
                    // Any value above zero counts as multires.
                    oReturn.multires = int.Parse(oFields[2]) > 0;
                    // An empty tags field yields an empty list because empty entries are removed.
                    oReturn.tags = new List<string>(oFields[3].Split(new[] {DELIMITER_TAGS},
                        StringSplitOptions.RemoveEmptyEntries));

                    oReturn.assetGUID = oFields[4];
                    oReturn.outputExtension = oFields[5];

                    if (oFields.Length > 6)
                    {
                        oReturn.bundle = oFields[6];
                    }

                }

            }

            return oReturn;
        }

    }
}
