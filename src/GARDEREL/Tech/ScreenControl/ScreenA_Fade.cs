/*
 * Fades a screen's CanvasGroup toward alpha 1 or 0 and reports the end of opening and closing to
 * the ScreenAnimator base. StartOpen and StartClose only set the target; Update then moves alpha
 * each frame and, depending on the screen state, calls CompleteOpen on reaching 1, CompleteClose
 * once alpha drops to CompleteCloseAtAlpha, and FinishClose on reaching 0.
 */
using System;
using UnityEngine;

namespace GARDEREL.Tech.ScreenControl
{
    [RequireComponent(typeof(CanvasGroup))]
    public class ScreenA_Fade : ScreenAnimator
    {
        /// <summary>
        /// the speed at which the screen fades in and out
        /// </summary>
        public float MoveSpeed = 1f;

        [Range(0,1)]
        /// <summary>
        /// the alpha level at which the screen is considered completely closed
        /// between 0 and 1
        /// </summary>
        public float CompleteCloseAtAlpha;

        /// <summary>
        /// the speed at which the screen fades in and out
        /// </summary>
        public float LerpSpeed = 4f;

        protected CanvasGroup screenGroup;
        protected float alpha;
        protected float targetAlpha;

        public override void SetupScreen(IScreen screen)
        {
            base.SetupScreen(screen);
            //sanity check
            targetAlpha = Screen.IsOpen() ? 1 : 0;
            alpha = targetAlpha;
            // Setup can run on inactive children before their Awake, so the CanvasGroup is fetched
            // here too.
            if (screenGroup == null)
                screenGroup = gameObject.GetComponent<CanvasGroup>();
            screenGroup.alpha = alpha;
        }

        void Awake()
        {
            if (screenGroup==null)
            screenGroup = gameObject.GetComponent<CanvasGroup>();
            // Applies whatever alpha setup left, which is still 0 if setup has not run yet.
            screenGroup.alpha = alpha;
        }

        //fade toward target alpha
        void Update()
        {
            //move to target
            if (alpha != targetAlpha)
            {
                // MoveTowards adds a steady speed that lands exactly on the target, and Lerp adds
                // speed in proportion to the gap; with MoveSpeed 1, LerpSpeed 4 and a 0.02 s
                // frame, alpha goes 0 to 0.02, then to 0.0984.
                alpha = Mathf.MoveTowards(alpha,targetAlpha,MoveSpeed*Time.unscaledDeltaTime);
                alpha = Mathf.Lerp (alpha,targetAlpha,LerpSpeed*Time.unscaledDeltaTime);
                screenGroup.alpha = alpha;
                
                ScreenState s = Screen.GetState();
                if (s == ScreenState.opening)
                {
                    if (alpha == targetAlpha)
                    {
                        CompleteOpen();
                    }
                }
                else if (s == ScreenState.closing || s == ScreenState.closed)
                {
                    // Close is completed at the threshold while still fading, so with
                    // CompleteCloseAtAlpha 0.2 resources are released before the screen is fully
                    // invisible.
                    if (alpha<=CompleteCloseAtAlpha && s == ScreenState.closing)
                    {
                        CompleteClose();
                    }
                    if (alpha == targetAlpha)
                    {
                        FinishClose();
                    }
                }
            }
        }

        protected override void StartOpen(int direction)
        {
            targetAlpha = 1;
            // Update only acts while alpha differs from the target, so an already reached target
            // is completed here.
            if (alpha == targetAlpha)
            {
                CompleteOpen();
            }
        }

        protected override void StartClose(int direction)
        {
            targetAlpha = 0;
            // Same as opening: an already transparent screen completes its close immediately.
            if (alpha == targetAlpha)
            {
                CompleteClose();
            }
        }

        protected override void CompleteOpen()
        {
            base.CompleteOpen();
            // Snaps alpha to the target, for completions that arrive mid-fade through instant open
            // or skip.
            alpha = targetAlpha;
            screenGroup.alpha = alpha;
        }
        protected override void FinishClose()
        {
            base.FinishClose();
            alpha = targetAlpha;
            screenGroup.alpha = alpha;
        }
    }
}
