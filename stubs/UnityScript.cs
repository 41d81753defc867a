// Stand-in for the Boo and UnityScript runtime namespaces that Unity ships; the scores script imports them and uses nothing from them.
namespace Boo.Lang.Runtime { }
namespace UnityScript.Lang { }
