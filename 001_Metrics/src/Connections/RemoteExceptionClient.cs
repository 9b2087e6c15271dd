/*
 * Client-side proxy for the boundary exception service: handlers added to or removed from
 * BoundaryException are forwarded by event name through the base Remotable subscription calls.
 */
using Remoting;
using Metrics;
using Seldevel.ExceptionManagement;

namespace Connections
{
    [ConstructClass(ConstructType.SingleObjectConstruction)]
    public class RemoteExceptionClient : Remotable, IBoundaryExceptionService
    {
        public event ExceptionHandler BoundaryException
        {
            add => SubscribeEvent(value, "BoundaryException");
            remove => UnsubscribeEvent(value, "BoundaryException");
        }

        public RemoteExceptionClient(string name, IClientTransport transport) :
            base(name, transport) { }
    }
}
