// Stand-in for the NGUI UI toolkit: UISlicedSprite, a nine-sliced sprite.
/// <summary>A sprite whose borders keep their size while its middle stretches.</summary>
public class UISlicedSprite : UISprite
{
	public override Type type
	{
		get { return Type.Sliced; }
	}
}
