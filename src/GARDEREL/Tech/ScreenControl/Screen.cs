/*
 * Declares the screen contract, its four lifecycle states and the callback types used during
 * transitions. A screen receives its switch control through SetupScreen and reports its layer and
 * state. Animators attach through register and unregister calls. StartOpening and StartClosing
 * take a completion callback; the instant variants take only a direction.
 */
namespace GARDEREL.Tech.ScreenControl
{
    public delegate void ScreenDelegate(IScreen screen);
    public delegate void TransitionCompletedDelegate(Transition transition);

    /// <summary>
    /// Two settled states, closed and open, each paired with an in-progress state.
    /// </summary>
    public enum ScreenState
    {
        closed,
        closing,
        open,
        opening
    }

    public interface IScreen
    {
        int GetLayer();
        ScreenState GetState();
        bool IsAllowedToClose();
        bool IsAllowedToOpen();
        IScreenSwitchControl GetSwitchControl();
        void SetupScreen(IScreenSwitchControl screenSwitchControl);

        ScreenSwitchResult Open();
        ScreenSwitchResult Close();

        void StartClosing(int direction, ScreenDelegate closeComplete);
        void StartOpening(int direction, ScreenDelegate openComplete);
        void CloseInstantly(int direction);
        void OpenInstantly(int direction);
        void SkipCurrentTransition();

        void RegisterScreenAnimator(IScreenAnimator screenAnimator);
        void UnregisterScreenAnimator(IScreenAnimator screenAnimator);

        /// <summary>
        /// called from an animator when the transition is completed
        /// </summary>
        void AnimatorCompleted();
        void AnimatorFinished();
    }
}
