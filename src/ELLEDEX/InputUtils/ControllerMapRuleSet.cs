/*
 * Names the controller map rule sets that RewiredControllerManager keeps; BUG_REPORT is the only
 * one.
 */
namespace ELLEDEX.InputUtils
{
    public enum ControllerMapRuleSet
    {
        BUG_REPORT
    }
}
