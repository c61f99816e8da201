/*
 * A screen component on a numbered layer that plays its open and close animations through
 * registered animators and reports completion to whatever started the transition. Open and Close
 * go through the switch control given in SetupScreen, whose transitions call StartOpening,
 * StartClosing or the instant variants. Each start resets the animator counters and raises the
 * matching event. Once every registered animator has called AnimatorCompleted, the state becomes
 * open or closed and the stored callback fires; once every animator has called AnimatorFinished, a
 * closed screen's GameObject is deactivated. With no animators, a transition completes as soon as
 * it starts.
 */
using System;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    public class ScreenBase : MonoBehaviour, IScreen
    {
        public int Layer;
        public bool LockedClosing;
        public bool LockedOpening;

        /// <summary>
        /// Assigned only by SetupScreen, so Open and Close need that call first.
        /// </summary>
        public IScreenSwitchControl SwitchControl  { get; private set; }
        /// <summary>
        /// These events start as empty handlers so they can be raised with no animator registered;
        /// the int is the switch direction, 1 forward and -1 back.
        /// </summary>
        public Action<int> onScreenOpen = delegate(int direction)
        {
        };
        public Action<int> onScreenOpenInstant = delegate(int direction)
        {
        };
        public Action<int> onScreenClose = delegate(int direction)
        {
        };
        public Action<int> onScreenCloseInstant = delegate(int direction)
        {
        };
        public Action onScreenSkip = delegate()
        {
        };

        private ScreenState state;

        /// <summary>
        /// Holds the callback of the transition that started the current opening or closing; it is
        /// cleared after it fires.
        /// </summary>
        private ScreenDelegate onCompleteCallback;

        private bool setup;

        /// <summary>
        /// animatorsCompleted counts reports that advance the state, and animatorsFinished counts
        /// reports that let a closed screen be hidden; both are compared with animatorsTotal, the
        /// number of registered animators.
        /// </summary>
        private int animatorsTotal;
        private int animatorsCompleted;
        private int animatorsFinished;

        public int GetLayer()
        {
            return Layer;
        }

        public ScreenState GetState()
        {
            return state;
        }

        public bool IsAllowedToClose()
        {
            return !LockedClosing;
        }

        public bool IsAllowedToOpen()
        {
            return !LockedOpening;
        }

        public IScreenSwitchControl GetSwitchControl()
        {
            return SwitchControl;
        }

        /// <summary>
        /// Each registration adds one to the number of completion reports a transition waits for.
        /// </summary>
        public void RegisterScreenAnimator(IScreenAnimator screenAnimator)
        {
            animatorsTotal++;

            onScreenOpen += screenAnimator.OnScreenOpen;
            onScreenOpenInstant += screenAnimator.OnScreenOpenInstant;
            onScreenClose += screenAnimator.OnScreenClose;
            onScreenCloseInstant += screenAnimator.OnScreenCloseInstant;
            onScreenSkip += screenAnimator.OnScreenSkip;
        }

        public void UnregisterScreenAnimator(IScreenAnimator screenAnimator)
        {
            animatorsTotal--;

            onScreenOpen -= screenAnimator.OnScreenOpen;
            onScreenOpenInstant -= screenAnimator.OnScreenOpenInstant;
            onScreenClose -= screenAnimator.OnScreenClose;
            onScreenCloseInstant -= screenAnimator.OnScreenCloseInstant;
            onScreenSkip -= screenAnimator.OnScreenSkip;
        }

        private void Awake()
        {
            SetupScreenBase();
        }

        /// <summary>
        /// Deactivates the GameObject so the screen stays hidden until opened; the setup flag makes
        /// this call and the one in Awake set up elements only once.
        /// </summary>
        public void SetupScreen(IScreenSwitchControl screenSwitchControl)
        {
            SwitchControl = screenSwitchControl;

            SetupScreenBase();

            this.gameObject.SetActive(false);
        }

        public ScreenSwitchResult Open()
        {
            return SwitchControl.OpenScreen(this);
        }

        public ScreenSwitchResult Close()
        {
            return SwitchControl.CloseScreen(this);
        }

        /// <summary>
        /// If the screen is already closing, the new callback is added so both the earlier and the
        /// new caller are told; otherwise it replaces any opening callback.
        /// </summary>
        public void StartClosing(int direction, ScreenDelegate closeComplete)
        {
            if (state == ScreenState.closing)
            {
                onCompleteCallback += closeComplete;
            }
            else
            {
                onCompleteCallback = closeComplete;
            }

            state = ScreenState.closing;
            animatorsCompleted = 0;
            animatorsFinished = 0;

            onScreenClose(direction);

            // With no animators nothing will report back, so closing completes and the object is
            // hidden right away.
            if (animatorsTotal == 0)
            {
                ClosingCompleted(true);
            }
        }

        public void StartOpening(int direction, ScreenDelegate openComplete)
        {
            // SetupScreen or a finished close may have deactivated the object, so it is
            // reactivated first.
            this.gameObject.SetActive(true);

            if (state == ScreenState.opening)
            {
                onCompleteCallback += openComplete;
            }
            else
            {
                onCompleteCallback = openComplete;
            }
            
            state = ScreenState.opening;
            animatorsCompleted = 0;
            animatorsFinished = 0;

            onScreenOpen(direction);
            
            if (animatorsTotal == 0)
            {
                OpeningCompleted();
            }
        }

        /// <summary>
        /// No animator reports are awaited: the state becomes closed at once and no stored callback
        /// is invoked.
        /// </summary>
        public void CloseInstantly(int direction)
        {   
            state = ScreenState.closed;
            animatorsCompleted = 0;
            animatorsFinished = 0;

            onScreenCloseInstant(direction);
            this.gameObject.SetActive(false);
        }

        public void OpenInstantly(int direction)
        {
            this.gameObject.SetActive(true);

            state = ScreenState.open;
            animatorsCompleted = 0;
            animatorsFinished = 0;

            onScreenOpenInstant(direction);
        }

        /// <summary>
        /// Animators receive the skip event, then the pending transition completes; a skipped close
        /// passes true, so the object is hidden without waiting for AnimatorFinished.
        /// </summary>
        public void SkipCurrentTransition()
        {
            onScreenSkip();

            switch (state)
            {
                case ScreenState.closing:
                    ClosingCompleted(true);
                    break;
                case ScreenState.opening:
                    OpeningCompleted();
                    break;
            }
        }

        /// <summary>
        /// Completion fires only when the count equals the total. Example: with two animators, the
        /// first report gives 1 and does nothing, and the second gives 2 and completes.
        /// </summary>
        public void AnimatorCompleted()
        {
            animatorsCompleted++;

            if (animatorsCompleted == animatorsTotal)
            {
                switch (state)
                {
                    case ScreenState.closing:
                        ClosingCompleted();
                        break;
                    case ScreenState.opening:
                        OpeningCompleted();
                        break;
                }
            }
        }

        /// <summary>
        /// Hides the object once every animator has finished, including when closing already
        /// completed and the state is closed.
        /// </summary>
        public void AnimatorFinished()
        {
            animatorsFinished++;

            if (animatorsFinished == animatorsTotal)
            {
                if (state == ScreenState.closing || state == ScreenState.closed)
                {
                    ClosingFinished();
                }
            }
        }

        /// <summary>
        /// Without animationDone the object stays active until AnimatorFinished; the skip path and
        /// the no-animator path pass true to hide it at once.
        /// </summary>
        private void ClosingCompleted(bool animationDone = false)
        {
            state = ScreenState.closed;
            onCompleteCallback(this);
            onCompleteCallback = null;

            if (animationDone)
            {
                ClosingFinished();
            }
        }

        private void OpeningCompleted()
        {
            state = ScreenState.open;
            onCompleteCallback(this);
            onCompleteCallback = null;
        }

        private void ClosingFinished()
        {
            this.gameObject.SetActive(false);
        }

        private void SetupScreenBase()
        {
            if (setup)
            {
                return;
            }
            IScreenExtension.SetupScreenElements<ScreenBase>(this);

            setup = true;
        }
    }
}
