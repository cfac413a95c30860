namespace KNmPlssgBD.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.ServiceModel;
    using System.Threading;
    using AppServer;
    using Xunit;

    [CollectionDefinition("AppServer")]
    public class AppServerCollection : ICollectionFixture<AppServerHost> { }

    /// <summary>
    /// Hosts the stand-in app server in-process on a free localhost port and keeps what it prints.
    /// </summary>
    public sealed class AppServerHost : IDisposable
    {
        private readonly HoldingWriter printed = new HoldingWriter();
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

        /// <summary>
        /// Makes the client's calls time out after one second, and holds the server's next call of
        /// the operation for three seconds before it runs, so that it runs after the client gave up.
        /// </summary>
        public void HoldPastTimeout(KNmPlssg client, string operation)
        {
            FieldInfo com = typeof(KNmPlssg).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance);
            ((IContextChannel)com.GetValue(client)).OperationTimeout = TimeSpan.FromSeconds(1);
            printed.Held = operation + ":";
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

        /// <summary>
        /// The server prints each call before it runs it, so holding the line holds the call.
        /// </summary>
        private sealed class HoldingWriter : StringWriter
        {
            public string Held;

            public override void WriteLine(string value)
            {
                if (Held != null && value.StartsWith(Held))
                {
                    Held = null;
                    Thread.Sleep(3000);
                }
                base.WriteLine(value);
            }
        }
    }
}
