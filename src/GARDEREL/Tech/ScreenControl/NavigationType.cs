/*
 * Kinds of navigation: open a target, close, next or previous.
 */
namespace GARDEREL.Tech.ScreenControl
{
    public enum NavigationType
    {
        openTarget,
        close,
        next,
        previous
    }
}
