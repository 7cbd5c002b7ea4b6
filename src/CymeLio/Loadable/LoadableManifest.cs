/*
 * Manifest of loadable assets, kept as newline-separated text: line one is the version, line two
 * holds the bundle entries joined by ':', and each later line is one item. ToString writes that
 * format and Parse reads it back. Parse rebuilds the bundle list from the items, then applies
 * versions from the bundle line. The bundle list comes from grouping sorted items, so
 * Bundles_Parse reorders items as a side effect.
 */
using System;
using System.Collections.Generic;

namespace CymeLio.Loadable
{
	public class LoadableManifest 
	{
		public enum TagQueryType
		{
			All,
			Any
		}

		const string DELIMITER = "\n";
        const string DELIMITER_BUNDLES_META = ":";

        public const string NAME = "Manifest";
		public const string PATH_STAGING = "_loadablemanifeststaging";

		public const TextureHelper.OutputFormat MULTIRES_FORMAT = TextureHelper.OutputFormat.PNG;

		public int version;
		public List<LoadableManifestItem> items = new List<LoadableManifestItem>();
        public List<LoadableManifestBundle> bundles = new List<LoadableManifestBundle>();

        /// <summary>
        /// Example: version 3 with bundles "a" v1 and "b" v2 gives "3\na,1:b,2" followed by one
        /// line per item.
        /// </summary>
        public override string ToString()
		{
            int i;

            string oReturn = version.ToString();

		    string[] oBundleMetaArray = new string[bundles.Count];

		    for (i = 0; i < bundles.Count; i++)
		    {
		        oBundleMetaArray[i] = bundles[i].meta;
            }

		    // The bundle line is written even when there are no bundles, so item lines always
		    // start at the third line, where Parse expects them.
		    oReturn += DELIMITER + string.Join(DELIMITER_BUNDLES_META, oBundleMetaArray);


            for (i=0; i<items.Count; i++)
			{
				oReturn += DELIMITER + items[i];
			}

			return oReturn;
		}

		/// <summary>
		/// In All mode an item must contain every query tag; in Any mode the inner loop stops at
		/// the first hit. With an empty tag array, All matches every item (0 equals 0) and Any
		/// matches none.
		/// </summary>
		public LoadableManifestItem[] GetFromTags(string[] pTags,TagQueryType pQueryType)
		{
			int i,j;

			var oCountTags = 0;
			var oReturn = new List<LoadableManifestItem>();

			for(i=0; i<items.Count; i++)
			{
				oCountTags = 0;

				for(j=0; j<pTags.Length; j++)
				{
				    oCountTags += (items[i].tags.Contains(pTags[j])) ? 1 : 0;

					if (pQueryType == TagQueryType.Any && oCountTags > 0)
					{
						break;
					}
				}

			    if ((pQueryType == TagQueryType.Any && oCountTags > 0) || 
                    (pQueryType == TagQueryType.All && oCountTags == pTags.Length))
			    {
			        oReturn.Add(items[i]);
			    }
			}

			return oReturn.ToArray();
		}

		public void Sort()
		{
			items.Sort(Sort_Type);
		}

		/// <summary>
		/// Orders by location enum value (Resources before Bundle), then items with no bundle
		/// before named bundles, then by bundle name, then by uid, so items of one bundle end up
		/// next to each other.
		/// </summary>
		private int Sort_Type(LoadableManifestItem pA,LoadableManifestItem pB)
		{
		    int oSort = pA.location.CompareTo(pB.location);

		    if (oSort == 0)
		    {
		        if (pA.bundle == null && pB.bundle == null)
		        {
		            oSort = 0;
		        }
		        else if (pA.bundle == null && pB.bundle != null)
		        {
		            oSort = -1;
		        }
		        else if (pA.bundle != null && pB.bundle == null)
		        {
		            oSort = 1;
		        }
		        else
		        {
		            oSort = pA.bundle.CompareTo(pB.bundle);
		        }

		    }

		    if (oSort == 0)
		    {
		        oSort = pA.uid.CompareTo(pB.uid);
		    }

		    return oSort;
		}

		/// <summary>
		/// Copies the version and, for each bundle in the other manifest found here by uid, its
		/// version and multires flag. Returns true if any bundle in the other manifest has no match
		/// here; bundles found only here are left unchanged.
		/// </summary>
		public bool CopyMeta(LoadableManifest pManifest)
		{
		    bool oReturn = false;

			version = pManifest.version;

		    for (int i=0; i<pManifest.bundles.Count; i++)
		    {
		        LoadableManifestBundle oBundle = bundles.Find(oFind=>oFind.uid == pManifest.bundles[i].uid);

		        if (oBundle != null)
		        {
		            oBundle.version = pManifest.bundles[i].version;
                    oBundle.uid = pManifest.bundles[i].uid;
		            oBundle.multires = pManifest.bundles[i].multires;
                }
		        else
		        {
		            oReturn = true;
		        }

		    }

		    return oReturn;
		}

        public void Bundles_Parse(string pMetaData = null)
	    {
            LoadableManifestBundle oBundle = null;
            string oName = null;

            // Sorting groups items by bundle name, so each name yields one bundle entry; unsorted
            // items could make the same name appear in several entries.
            items.Sort(Sort_Type);

	        bundles = new List<LoadableManifestBundle>();

	        for (int i = 0; i < items.Count; i++)
	        {
	            if (items[i].location == LoadableManifestItem.Location.Bundle && oName != items[i].bundle)
	            {
	                oName = items[i].bundle;
	                oBundle = new LoadableManifestBundle(oName);
	                bundles.Add(oBundle);
	            }

	            // A bundle counts as multires if any of its items is multires.
	            if (items[i].location == LoadableManifestItem.Location.Bundle && oBundle != null && items[i].multires && !oBundle.multires)
	            {
	                oBundle.multires = true;
	            }
            }

	        // Meta entries only update versions of bundles that already came from items; entries
	        // for other uids are ignored, and bundles with no entry keep version 0.
	        if (pMetaData != null)
	        {
                string[] oMetaArray = pMetaData.Split(new[] { DELIMITER_BUNDLES_META }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < oMetaArray.Length; i++)
                {
                    oBundle = LoadableManifestBundle.FromMeta(oMetaArray[i]);

                    int oIndex = bundles.FindIndex(oFind => oFind.uid == oBundle.uid);
                    if (oIndex >= 0)
                    {
                        bundles[oIndex].meta = oBundle.meta;
                    }
                   
                }


            }

        }

        /// <summary>
        /// A null string gives null. A first line that is not an integer gives an empty manifest
        /// with version 0. Lines that do not parse as items, such as an empty trailing line, are
        /// skipped. Items are read before the bundle line because bundles are derived from them.
        /// </summary>
        public static LoadableManifest Parse(string pData)
		{
		    LoadableManifest oReturn = null;
		    if (pData != null)
		    {
		        string[] oFields = pData.Split(new[] {DELIMITER}, StringSplitOptions.None);

		        if (oFields.Length > 0)
		        {
		            oReturn = new LoadableManifest();

		            if (int.TryParse(oFields[0], out oReturn.version))
		            {
                        for (int i = 2; i < oFields.Length; i++)
		                {
		                    LoadableManifestItem oItem = LoadableManifestItem.Parse(oFields[i]);
		                    if (oItem != null)
		                    {
		                        oReturn.items.Add(oItem);
		                    }
                    }

                        oReturn.Bundles_Parse(oFields[1]);

                    }
		           
		        }

		    }


            return oReturn;
		}
	}
}
