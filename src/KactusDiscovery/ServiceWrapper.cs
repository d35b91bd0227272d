using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF session channel for contract T on the application server at valueA (host)
    /// and valueB (port): net.tcp://{valueA}:{valueB}/{the contract's name without its leading I}.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            string direccion = "net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name.Substring(1);
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(direccion));
            Channel = factory.CreateChannel();
        }
    }
}
