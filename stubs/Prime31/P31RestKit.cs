// Stands in for Prime31's P31RestKit namespace, which the game names only in using lines.
// A namespace is seen from another assembly only through a type in it, hence the internal marker.
namespace P31RestKit
{
	internal static class NamespaceMarker
	{
	}
}
