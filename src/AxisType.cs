/// <summary>
/// Input axes: mouse X and Y, scroll wheel, horizontal and vertical.
/// </summary>
public enum AxisType
{
	MouseX,
	MouseY,
	ScrollWheel,
	Horizontal,
	Vertical
}
