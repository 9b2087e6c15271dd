// Stand-in for the Remoting library, which no registry serves here: the members that the boundary
// exception channel calls, over one in-process transport. A service registers itself on the
// transport under its name; a client of that name adds and removes handlers on the service's event
// of the given name.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Remoting
{
    public enum ConstructType
    {
        SingleObjectConstruction
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ConstructClassAttribute : Attribute
    {
        public ConstructType ConstructType { get; private set; }

        public ConstructClassAttribute(ConstructType constructType)
        {
            ConstructType = constructType;
        }
    }

    public interface IServerTransport
    {
        void Register(string name, object service);
    }

    public interface IClientTransport
    {
        object Resolve(string name);
    }

    public class InProcessTransport : IServerTransport, IClientTransport
    {
        private readonly ConcurrentDictionary<string, object> services = new ConcurrentDictionary<string, object>();

        public void Register(string name, object service)
        {
            services[name] = service;
        }

        public object Resolve(string name)
        {
            object service;
            if (!services.TryGetValue(name, out service))
            {
                throw new InvalidOperationException("No service is registered as '" + name + "'.");
            }
            return service;
        }
    }

    public abstract class RemotableService
    {
        /// <summary>
        /// The flag is kept as callers pass it; the in-process transport has no use for it.
        /// </summary>
        protected RemotableService(IServerTransport transport, string name, bool flag)
        {
            transport.Register(name, this);
        }
    }

    public abstract class Remotable
    {
        private readonly string name;
        private readonly IClientTransport transport;

        protected Remotable(string name, IClientTransport transport)
        {
            this.name = name;
            this.transport = transport;
        }

        protected void SubscribeEvent(Delegate handler, string eventName)
        {
            object service = transport.Resolve(name);
            EventOf(service, eventName).AddEventHandler(service, handler);
        }

        protected void UnsubscribeEvent(Delegate handler, string eventName)
        {
            object service = transport.Resolve(name);
            EventOf(service, eventName).RemoveEventHandler(service, handler);
        }

        private static EventInfo EventOf(object service, string eventName)
        {
            return service.GetType().GetEvent(eventName)
                ?? throw new InvalidOperationException("The service '" + service.GetType().Name + "' has no event '" + eventName + "'.");
        }
    }
}
