/// <summary>
/// Content for the tooltip; TooltipController picks the tooltip layout from the implementing type.
/// </summary>
public interface ITooltipContent
{
}
