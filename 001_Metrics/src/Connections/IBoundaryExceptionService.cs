using Seldevel.ExceptionManagement;

namespace Connections
{
    /// <summary>
    /// Raises the bundles of exceptions that crossed a service boundary.
    /// </summary>
    public interface IBoundaryExceptionService
    {
        event ExceptionHandler BoundaryException;
    }
}
