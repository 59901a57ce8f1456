/*
 * Ban record parsed exactly like SuspendInfo; adds no fields or behavior.
 */
using Electrotank.Electroserver5.Api;

public class BanInfo : SuspendInfo {
	public BanInfo(EsObject p_data) : base(p_data) {
		
	}
}
