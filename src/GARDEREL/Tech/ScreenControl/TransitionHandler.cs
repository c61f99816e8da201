/*
 * Starts the visible part of each switch, either instantly on every screen or as a Transition
 * object kept in a list until it reports completion. Before a new switch starts, each running
 * transition is told which screens the new switch opens and closes, so it stops waiting on them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    [Serializable]
    public class TransitionHandler
    {
        private List<Transition> transitions;

        public void StartTransition(List<IScreen> open, List<IScreen> close, int direction, bool instant)
        {
            if (instant)
            {
                InstantTransition(open, close, direction);
                return;
            }

            if (transitions == null)
            {
                transitions = new List<Transition>();
            }

            // Conflicts are checked before the new transition is added, so it is never checked
            // against itself.
            Transition transition = new Transition(open, close, direction, TransitionCompleted);

            CheckConflicts(open, close);
            transitions.Add(transition);

            transition.StartTransition();
        }

        /// <summary>
        /// No Transition is created here: all closes run before all opens, with no waiting for
        /// animators.
        /// </summary>
        private void InstantTransition(List<IScreen> open, List<IScreen> close, int direction)
        {
            CheckConflicts(open, close);

            if (close != null && close.Count > 0)
            {
                for (int c = 0; c < close.Count; c++)
                {
                    close[c].CloseInstantly(direction);
                }
            }

            if (open != null && open.Count > 0)
            {
                for (int o = 0; o < open.Count; o++)
                {
                    open[o].OpenInstantly(direction);
                }
            }
        }

        private void CheckConflicts(List<IScreen> open, List<IScreen> close)
        {
            if (transitions == null)
            {
                return;
            }

            // Iterates a copy because a conflict can complete a transition, which removes it from
            // the list through TransitionCompleted.
            List<Transition> checking = new List<Transition>(transitions);
            for (int t = 0; t < checking.Count; t++)
            {
                checking[t].CheckTransitionConflicts(open, close);
            }
        }

        private void TransitionCompleted(Transition transition)
        {
            transitions.Remove(transition);
        }
    }
}
