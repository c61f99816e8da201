/*
 * Runs one animated switch: all closing screens close first, and the opening screens start only
 * after every closing screen has reported completion. When the last opening screen reports,
 * onComplete hands the transition back to its owner. The pending lists shrink as screens report.
 * CheckTransitionConflicts lets a later switch remove screens from these lists, so this transition
 * stops waiting on screens that switch has taken over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    public class Transition
    {
        private List<IScreen> open;
        private List<IScreen> close;
        private int direction;

        private TransitionCompletedDelegate onComplete;

        public Transition(List<IScreen> open, List<IScreen> close, int direction, TransitionCompletedDelegate onComplete)
        {
            // The lists are copied so that removing finished screens leaves the caller's lists
            // unchanged.
            this.open = (open != null ? new List<IScreen>(open) : null);
            this.close = (close != null ? new List<IScreen>(close) : null);
            this.direction = direction;
            this.onComplete = onComplete;
        }

        public void StartTransition()
        {
            StartClosing();
        }

        private void StartClosing()
        {
            if (close != null && close.Count > 0)
            {
                // Iterates a copy because a screen with no animators reports at once, removing
                // itself from close during the loop and possibly starting the opening step.
                List<IScreen> closing = new List<IScreen>(close);
                for (int i = 0; i < closing.Count; i++)
                {
                    closing[i].StartClosing(direction, ScreenCompletedClose);
                }
            }
            else
            {
                StartOpening();
            }
        }

        private void StartOpening()
        {
            if (open != null && open.Count > 0)
            {
                List<IScreen> opening = new List<IScreen>(open);
                for (int i = 0; i < opening.Count; i++)
                {
                    opening[i].StartOpening(direction, ScreenCompletedOpen);
                }
            }
            else
            {
                DestroyTransition();
            }
        }

        private void DestroyTransition()
        {
            onComplete(this);
        }

        private void ScreenCompletedClose(IScreen closed)
        {
            close.Remove(closed);
            CheckAllClosed();
        }

        private void ScreenCompletedOpen(IScreen opened)
        {
            open.Remove(opened);
            CheckAllOpened();
        }

        /// <summary>
        /// A screen this transition is closing that the new switch opens, or one it is opening that
        /// the new switch closes, is no longer awaited; if that empties a list, the next step
        /// starts now.
        /// </summary>
        public void CheckTransitionConflicts(List<IScreen> newOpen, List<IScreen> newClose)
        {
            bool checkClosed = CheckListConflicts(close, newOpen);
            bool checkOpened = CheckListConflicts(open, newClose);

            if (checkClosed)
            {
                CheckAllClosed();
            }
            if (checkOpened)
            {
                CheckAllOpened();
            }
        }

        private bool CheckListConflicts(List<IScreen> current, List<IScreen> counter)
        {
            if (current == null || current.Count == 0 ||
                counter == null || counter.Count == 0)
            {
                return false;
            }

            bool conflict = false;

            for (int i = 0; i < counter.Count; i++)
            {
                if (current.Contains(counter[i]))
                {
                    current.Remove(counter[i]);
                    conflict = true;
                }
            }
            return conflict;
        }

        /// <summary>
        /// Also reached from conflict checks, so the opening step can start before the removed
        /// closing screens report.
        /// </summary>
        private void CheckAllClosed()
        {
            if (close != null && close.Count == 0)
            {
                StartOpening();
            }
        }

        private void CheckAllOpened()
        {
            if (open != null && open.Count == 0)
            {
                DestroyTransition();
            }
        }
    }
}
