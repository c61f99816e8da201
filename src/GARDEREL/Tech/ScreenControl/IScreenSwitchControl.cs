/*
 * Declares the coordinator that checks and performs opening, closing and switching of screens,
 * plus the callback types used for extra switch checks. Each Check method matches a movement
 * method with the same screen arguments but no instant flag, so a caller can ask first and move
 * after. Registered callbacks receive the screens to open, the screens to close and a stack list,
 * and the layer variant also gets a layer number.
 */
using System.Collections.Generic;

namespace GARDEREL.Tech.ScreenControl
{
    /// <summary>
    /// The layer-aware form of ScreenSwitchDelegate: the same three lists plus an int layer, still
    /// answering with a bool.
    /// </summary>
    public delegate bool ScreenSwitchLayerDelegate(int layer, List<IScreen> open, List<IScreen> close, List<IScreen> stack);
    public delegate bool ScreenSwitchDelegate(List<IScreen> open, List<IScreen> close, List<IScreen> stack);

    /// <summary>
    /// Outcome type returned by every check and movement method here and by IScreen.Open and
    /// IScreen.Close.
    /// </summary>
    public enum ScreenSwitchResult
    {
        noChange,
        blocked,
        passed
    }

    public interface IScreenSwitchControl
    {
        void RegisterAdditionalSwitchCheckEvent(ScreenSwitchDelegate switchCheckCallback);
        void UnregisterAdditionalSwitchCheckEvent(ScreenSwitchDelegate switchCheckCallback);
        void RegisterLayerSwitchCheckEvent(ScreenSwitchLayerDelegate switchLayerCheckCallback);
        void UnregisterLayerSwitchCheckEvent(ScreenSwitchLayerDelegate switchLayerCheckCallback);

        // check
        ScreenSwitchResult CheckOpenScreen(IScreen screen);
        ScreenSwitchResult CheckCloseScreen(IScreen screen);
        ScreenSwitchResult CheckOpenScreens(List<IScreen> open);
        ScreenSwitchResult CheckCloseScreens(List<IScreen> close);
        ScreenSwitchResult CheckSwitchScreens(List<IScreen> open, List<IScreen> close);

        // movement
        ScreenSwitchResult OpenScreen(IScreen screen, bool instant = false);
        ScreenSwitchResult CloseScreen(IScreen screen, bool instant = false);
        ScreenSwitchResult OpenScreens(List<IScreen> open, bool instant = false);
        ScreenSwitchResult CloseScreens(List<IScreen> close, bool instant = false);
        ScreenSwitchResult SwitchScreens(List<IScreen> open, List<IScreen> close, bool instant = false);

        /// <summary>
        /// Two overloads: one picks the target by layer, the other by screen, where the screen
        /// argument defaults to null.
        /// </summary>
        ScreenSwitchResult OpenPreviousScreen(int layer);
        ScreenSwitchResult OpenPreviousScreen(IScreen screen = null);
        
        /// <summary>
        /// Three overloads cover every layer, a given list of layers, or a single layer.
        /// </summary>
        ScreenSwitchResult ForceCloseAllScreens();
        ScreenSwitchResult ForceCloseAllScreens(List<int> layers);
        ScreenSwitchResult ForceCloseAllScreens(int layer);

        IScreen GetScreenOnLayer(int layer);
    }
}
