/*
 * A request with no data; creating the object is its whole content.
 */
namespace com.branevia.platform.model.request
{
    public class OpenPaywallTelemetryRequest {

		public OpenPaywallTelemetryRequest(){
		}
	}
}
