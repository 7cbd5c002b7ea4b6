// TEMPORARY skeleton: empty declarations, replaced by the real stand-in files of this area.
namespace UnityEngine.Analytics { public class Analytics { } }
namespace UnityEngine.SocialPlatforms { public interface IAchievement { } }
