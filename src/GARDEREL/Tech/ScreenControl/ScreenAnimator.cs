using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// base animator class 
    /// </summary>
    public class ScreenAnimator : ScreenElement, IScreenAnimator
    {
        protected bool isOpening = false;
        protected bool isClosing = false;
        protected bool isFinished = false;

        public override void SetupScreen(IScreen screen)
        {
            base.SetupScreen(screen);
            screen.RegisterScreenAnimator(this);
        }
        void OnDestroy()
        {
            if (Screen != null)
                Screen.UnregisterScreenAnimator(this);
        }

        public void OnScreenOpen(int direction)
        {
            isOpening = true;
            isFinished = false;
            StartOpen(direction);
        }

        public void OnScreenOpenInstant(int direction)
        {
            isOpening = true;
            isFinished = false;
            StartOpen(direction);
            CompleteOpen();
        }

        public void OnScreenClose(int direction)
        {
            isClosing = true;
            isFinished = false;
            StartClose(direction);
        }

        public void OnScreenCloseInstant(int direction)
        {
            isClosing = true;
            isFinished = false;
            StartClose(direction);
            CompleteClose();
            FinishClose();
        }

        public void OnScreenSkip()
        {
            ScreenState s = Screen.GetState();
            if (s == ScreenState.closing)
            {
                CompleteClose();
                FinishClose();
            } 
            else if (s == ScreenState.opening)
            {
                CompleteOpen();
            }
        }

        /// <summary>
        /// override to add animation for opening screen. 
        /// </summary>
        protected virtual void StartOpen(int direction)
        {
            //override to add animation for opening screen. call CompleteOpen to continue after animation is done
            CompleteOpen();
        }

        /// <summary>
        /// override to add animation for closing screen. 
        /// </summary>
        protected virtual void StartClose(int direction)
        {
            //override to add animation for closing screen. call CompleteClose to clean up resources after screen is no longer visible
            CompleteClose();
            FinishClose();
        }

        /// <summary>
        /// Call this When the screen has completed opening and is considered open
        /// </summary>
        protected virtual void CompleteOpen()
        {
            if (isOpening)
            {
                Screen.AnimatorCompleted();
                isOpening = false;
                isFinished = true;
            }
        }

        /// <summary>
        /// Call this When the screen has completed closing, 
        /// so that any resources can be cleaned up while screen is still considered open
        /// </summary>
        protected virtual void CompleteClose()
        {
            if (isClosing)
            {
                Screen.AnimatorCompleted();
                isClosing = false;
            }
        }

        /// <summary>
        /// Call this when the screen has completed closing and is considered closed
        /// </summary>
        protected virtual void FinishClose()
        {
            if (!isFinished)
            {
                Screen.AnimatorFinished();
                isFinished = true;
            }
        }
    }
}
