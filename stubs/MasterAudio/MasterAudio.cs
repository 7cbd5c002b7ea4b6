namespace DarkTonic.MasterAudio { public class MasterAudio { } }
