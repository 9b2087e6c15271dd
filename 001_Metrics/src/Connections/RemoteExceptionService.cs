/*
 * Server side of the boundary exception service, registered on the transport as
 * "BoundaryExceptionService"; HandleBoundaryException flags each incoming bundle as a boundary
 * exception before raising BoundaryException to subscribers.
 */
using Remoting;
using Metrics;
using Seldevel.ExceptionManagement;

namespace Connections
{
    public class RemoteExceptionService : RemotableService, IBoundaryExceptionService
    {
        public event ExceptionHandler BoundaryException;

        public RemoteExceptionService(IServerTransport serverTransport) : 
            base(serverTransport, "BoundaryExceptionService", true) { }

        public void HandleBoundaryException(ExceptionBundle exceptionBundle)
        {
            exceptionBundle.WasServiceBoundaryException = true;
            BoundaryException?.Invoke(exceptionBundle);
        }
    }
}
