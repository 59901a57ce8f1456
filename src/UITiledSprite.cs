/*
 * A sliced sprite whose type property always reports Tiled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	override public UISprite.Type type { get { return UISprite.Type.Tiled; } }
}
