/// <summary>
/// Capture event that takes the base class message and sets its "g" code to OnEnterCapture, passing
/// a null base message through as null.
/// </summary>
public class OnEnterCapture : CaptureEvent
{
	public OnEnterCapture(string p_pointName) : base(p_pointName)
	{
	}

	public override Electrotank.Electroserver5.Api.EsObject ToEsObject()
	{
		Electrotank.Electroserver5.Api.EsObject messageObject = base.ToEsObject();
		if (messageObject == null)
		{
			return null;
		}
		
		messageObject.setByte("g", ((byte)NetworkCodes.OnEnterCapture));
		return messageObject;
	}
}
