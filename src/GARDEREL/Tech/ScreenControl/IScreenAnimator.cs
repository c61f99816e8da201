/*
 * Contract for components that animate screen opening, closing, instant changes and skipping.
 */
namespace GARDEREL.Tech.ScreenControl
{
    public interface IScreenAnimator
    {
        void OnScreenOpen(int direction);
        void OnScreenOpenInstant(int direction);
        void OnScreenClose(int direction);
        void OnScreenCloseInstant(int direction);
        void OnScreenSkip();
    }
}
