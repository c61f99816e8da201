/*
 * Two-state value; on has ordinal 0 and off has 1.
 */
namespace GARDEREL.Utility.GeneralUtility
{
    public enum OnOff
    {
        on,
        off,
    }
}
