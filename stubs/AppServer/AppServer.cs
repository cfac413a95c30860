// Stand-in for the app server, which can't be had here. It hosts IKNmPlssgWCF on this machine,
// computes each result from the call's input and prints one line per call. It runs no SQL and
// holds no data.
namespace AppServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using KNmPlssgBD.ServiceReference;

    // Mono passes a FaultException's text to the client only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IKNmPlssgWCF
    {
        private string user;
        // Provider names in the order first given, each with the Params last given to AS_Execute.
        private readonly Dictionary<string, object> providers = new Dictionary<string, object>();

        /// <summary>
        /// Opens the service at net.tcp://localhost:{port}/IKNmPlssgWCF.
        /// </summary>
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKNmPlssgWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKNmPlssgWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            ServiceHost host = Open(port);
            Console.WriteLine("AppServer listening at net.tcp://localhost:" + port + "/IKNmPlssgWCF; Enter stops it");
            // Without a console to read (started in the background), it runs until it is ended.
            if (Console.ReadLine() == null) { Thread.Sleep(Timeout.Infinite); }
            host.Close();
        }

        private static string Show(object value)
        {
            object[] array = value as object[];
            if (array != null) { return "{" + string.Join(", ", array.Select(Show)) + "}"; }
            return value == null ? "null" : "'" + value + "'";
        }

        /// <summary>
        /// Prints the call, then refuses it on a session without login.
        /// </summary>
        private void Received(string operation, params object[] values)
        {
            Console.WriteLine(operation + ": " + string.Join(", ", values.Select(Show)));
            if (user == null)
            {
                throw new FaultException(operation + ": the session has no login");
            }
        }

        private void Provider(string operation, string providerName, params object[] values)
        {
            Received(operation, new object[] { providerName }.Concat(values).ToArray());
            if (!providers.ContainsKey(providerName)) { providers.Add(providerName, null); }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin: " + Show(pDataIN));
            string login = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(login))
            {
                pDataOUT = new object[0];
                pStError = "ProgramLogin: no user was given";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Received("Generic", (object)pDataIN);
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataOUT.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Received("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Received("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Received("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(program => (object)(program + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Received("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Received("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Received("EjecutarSQL", (object)pDataIN);
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Provider("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Provider("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return CommandText;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Provider("AS_DataRequest", ProviderName, (object)Data);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            Received("AS_GetProviderNames");
            return string.Join(",", providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Provider("AS_GetParams", ProviderName, OwnerData);
            return providers[ProviderName];
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Provider("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Provider("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            providers[ProviderName] = Params;
            OwnerData = CommandText;
        }
    }
}
