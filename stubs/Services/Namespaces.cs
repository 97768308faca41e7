// Stands in for outside libraries that the game names only in using lines (no type of them is used).
// A namespace is seen from another assembly only through a type in it, hence one internal marker in each.
namespace I2.Loc { internal static class NamespaceMarker { } }
namespace CodeStage.AntiCheat { internal static class NamespaceMarker { } }
namespace com.adjust.sdk { internal static class NamespaceMarker { } }
namespace SRF { internal static class NamespaceMarker { } }
namespace DarkTonic.MasterAudio { internal static class NamespaceMarker { } }
namespace Connect.Welleren { internal static class NamespaceMarker { } }
namespace Connect.Twitter { internal static class NamespaceMarker { } }
namespace Connect.Facebook { internal static class NamespaceMarker { } }
namespace Tap { internal static class NamespaceMarker { } }
