namespace KactusDiscovery {
    using System.ServiceModel;

    /// <summary>
    /// Opens the channel to the application server at host and port; the service is found at the
    /// contract's name.
    /// </summary>
    public class ServiceWrapper<T> {
        public T Channel;

        public ServiceWrapper(string host, string port) {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                $"net.tcp://{host}:{port}/{typeof(T).Name}");
            Channel = factory.CreateChannel();
        }
    }
}
