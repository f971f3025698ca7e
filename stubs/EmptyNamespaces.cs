// Empty stand-ins for namespaces the scripts name in `using` lines and use nothing of: the tweening
// library (DG.Tweening), TextMesh Pro (TMPro), and Unity's Rendering and Networking modules.
namespace DG.Tweening { }
namespace TMPro { }
namespace UnityEngine.Rendering { }
namespace UnityEngine.Networking { }
