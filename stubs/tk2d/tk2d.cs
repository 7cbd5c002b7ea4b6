public class tk2dBaseSprite : UnityEngine.MonoBehaviour { }
public class tk2dSprite : tk2dBaseSprite { }
public class tk2dSlicedSprite : tk2dBaseSprite { }
public class tk2dTiledSprite : tk2dBaseSprite { }
public class tk2dTextMesh : UnityEngine.MonoBehaviour { }
public static class tk2dSystem { }
namespace tk2dRuntime { public class Placeholder { } }
