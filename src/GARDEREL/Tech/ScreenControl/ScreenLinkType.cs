/*
 * Link modes: to any, to all, or to all with auto-open.
 */
namespace GARDEREL.Tech.ScreenControl
{
    public enum ScreenLinkType
    {
        linkedToAny,
        linkedToAll,
        linkedToAllAutoOpen
    }
}
