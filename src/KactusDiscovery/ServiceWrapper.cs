using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF session channel for contract T on the application server at servidor (host)
    /// and puerto (port): net.tcp://{servidor}:{puerto}/{the contract's name without its leading I}.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            string direccion = "net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name.Substring(1);
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(direccion));
            Channel = factory.CreateChannel();
        }
    }
}
