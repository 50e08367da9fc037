// Stand-ins for namespaces that the scripts only name in a using: Unity's UI and the ArabicSupport plug-in.
namespace UnityEngine.UI { }
namespace ArabicSupport { }
