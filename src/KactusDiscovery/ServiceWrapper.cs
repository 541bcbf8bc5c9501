namespace KactusDiscovery {
    using System.ServiceModel;

    /// <summary>
    /// Opens the channel to the application server at valueA (host) and valueB (port); the
    /// service is found at the contract's name.
    /// </summary>
    public class ServiceWrapper<T> {
        public T Channel;

        public ServiceWrapper(string valueA, string valueB) {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                $"net.tcp://{valueA}:{valueB}/{typeof(T).Name}");
            Channel = factory.CreateChannel();
        }
    }
}
