// Stand-in for the application server: hosts the plain service of KSoAcccoService.cs, so that
// KSoAccco has a server to reach. Usage: AppServer.exe PORT
namespace AppServer {
    using System;
    using System.ServiceModel;
    using System.Threading;
    using KSoAcccoBD.ServiceReference;

    public class Program {
        /// <summary>
        /// Opens the service at the address that ServiceWrapper builds for host localhost.
        /// </summary>
        public static ServiceHost Open(string port) {
            var host = new ServiceHost(typeof(KSoAcccoService));
            host.AddServiceEndpoint(typeof(IKSoAcccoWCF), new NetTcpBinding(SecurityMode.None),
                $"net.tcp://localhost:{port}/IKSoAcccoWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args) {
            Console.WriteLine("AppServer listening at " + Open(args[0]).Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
