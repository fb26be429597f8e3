// Stand-in for the UnityScript runtime's namespaces, which DeadTime.cs imports and does not use.
namespace UnityScript.Lang { static class Namespace { } }
namespace Boo.Lang { static class Namespace { } }
