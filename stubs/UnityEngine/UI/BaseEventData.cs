// Stand-in for Unity's BaseEventData: the data passed to event handlers (no EventSystem here).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
