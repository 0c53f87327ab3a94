// Stand-in for the Boo.Lang and UnityScript.Lang libraries (not the libraries): the scripts import
// these namespaces and use nothing of them, so each only holds an empty placeholder.
namespace Boo.Lang
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityScript.Lang
{
	internal static class NamespacePlaceholder
	{
	}
}
