/*
 * Four directions in the order left, up, right, down.
 */
namespace GARDEREL.Utility.GeneralUtility
{

    public enum Direction
    {
        left,
        up,
        right,
        down,
    }
}
