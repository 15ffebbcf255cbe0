// A plain stand-in for Cinemachine, which can't be had here. There is no brain: the live view is
// the virtual camera with the highest priority.
namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.MonoBehaviour { public int m_Priority = 10; }
}
