namespace KNmPlssgBD.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;
    using AppServer;
    using Xunit;

    [CollectionDefinition("AppServer")]
    public class AppServerCollection : ICollectionFixture<AppServerHost> { }

    /// <summary>
    /// Hosts the stand-in app server in-process on a free localhost port and keeps what it prints.
    /// </summary>
    public sealed class AppServerHost : IDisposable
    {
        private readonly StringWriter printed = new StringWriter();
        private ServiceHost host;
        public readonly string Port;

        public AppServerHost()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Console.SetOut(printed);
            host = AppServerService.Open(int.Parse(Port));
        }

        /// <summary>
        /// A client joined as the COM caller joins it: Set_Appserver, then ProgramLogin.
        /// </summary>
        public KNmPlssg Client()
        {
            KNmPlssg client = new KNmPlssg();
            client.Set_Appserver("localhost", Port);
            object dataOut;
            string error;
            client.ProgramLogin(new object[] { "ana" }, out dataOut, out error);
            return client;
        }

        /// <summary>
        /// What the server printed since the last call.
        /// </summary>
        public string Printed()
        {
            string text = printed.ToString();
            printed.GetStringBuilder().Clear();
            return text;
        }

        public void Restart()
        {
            host.Abort();
            host = AppServerService.Open(int.Parse(Port));
        }

        public void Dispose()
        {
            host.Abort();
        }
    }
}
