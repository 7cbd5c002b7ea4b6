/*
 * Extends the quality manager so each quality change also selects the tk2d platform named at the
 * same index in tk2DSettings.
 */
using UnityEngine;
using tk2dRuntime;

namespace BrivoMex
{
    public class GlobalQualityManager : CymeLio.QualityManager
    {
        public string[] tk2DSettings;

        public override void Set ()
        {
            base.Set ();
            SetTK2D ( qualitySetting );
        }

        public void SetTK2D( int pQualityIndex )
        {
            qualitySetting = pQualityIndex;
            // qualitySetting must be a valid index into tk2DSettings, or this throws
            // IndexOutOfRangeException.
            tk2dSystem.CurrentPlatform = tk2DSettings[ qualitySetting ];
        }
    }
}
