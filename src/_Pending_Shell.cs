// TEMPORARY: placeholder members of missing types so the rest builds; replaced by real files (issues 7 and 10).
namespace BrivoMex.Data { [System.Serializable] public class DataReward { public enum Type { Lives, Undos } public Type type; public int value; public static void Claim(DataReward pReward, System.Action pDone) { } } }
