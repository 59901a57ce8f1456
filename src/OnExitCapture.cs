/// <summary>
/// Capture event that takes the base class message and sets its "g" code to OnExitCapture, passing
/// a null base message through as null.
/// </summary>
public class OnExitCapture : CaptureEvent
{
	public OnExitCapture(string p_pointName) : base(p_pointName)
	{
	}

	public override Electrotank.Electroserver5.Api.EsObject ToEsObject()
	{
		Electrotank.Electroserver5.Api.EsObject messageObject = base.ToEsObject();
		if (messageObject == null)
		{
			return null;
		}

		messageObject.setByte("g", ((byte)NetworkCodes.OnExitCapture));
		return messageObject;
	}
}
