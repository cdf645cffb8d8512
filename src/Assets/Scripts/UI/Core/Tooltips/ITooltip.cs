/*
 * Contract for objects that supply tooltip text on request, such as UIButton.
 */
namespace ELLEDEX.UI.Core.Tooltips
{
    public interface ITooltipProvider
    {
        string strGetTooltip();
    }
}
