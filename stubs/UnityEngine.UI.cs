// A plain stand-in for Unity's UI package: the scripts import it and use nothing from it.
namespace UnityEngine.UI { }
