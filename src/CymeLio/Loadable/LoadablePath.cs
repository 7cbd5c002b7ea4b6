/*
 * Serializable pairing of a server path with the platform tags it applies to, editable in the
 * inspector.
 */
using System;
using System.Collections.Generic;

namespace CymeLio.Loadable
{
	[Serializable]
    public class LoadablePath
    {
		public string path;
		public List<string> platfromTags = new List<string>();

        public LoadablePath()
        {
            
        }

        public LoadablePath(string pPath, string[] pPlatformTags)
        {
		    path = pPath;
			// The tags are copied into a new list, and a null array throws.
			platfromTags = new List<string>(pPlatformTags);
        }


    }
}
