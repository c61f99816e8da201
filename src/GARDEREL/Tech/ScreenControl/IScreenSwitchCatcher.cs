namespace GARDEREL.Tech.ScreenControl
{
    public interface IScreenSwitchCatcher
    {
        /// <summary>
        /// called from the screen control upon its start.
        /// meant to register events to screenSwitchControl
        /// </summary>
        /// <param name="switchControl"></param>
        void SetupSwitchCatcher(IScreenSwitchControl switchControl);
    }
}
