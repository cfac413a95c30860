// Does what the COM caller does, creating KNmPlssg directly since there is no COM here.
namespace Example
{
    using System;
    using KNmPlssgBD;

    public static class Program
    {
        public static void Main(string[] args)
        {
            // Arguments go by position: with none the client goes to localhost on port 8523 as
            // user demo, and a user can be given only after a host and a port.
            string host = args.Length > 0 ? args[0] : "localhost";
            string port = args.Length > 1 ? args[1] : "8523";
            string user = args.Length > 2 ? args[2] : "demo";

            KNmPlssg client = new KNmPlssg();
            client.Set_Appserver(host, port);
            object login;
            string error;
            // The login comes first on the client's session, and the calls below are made only
            // when it returns 0.
            int result = client.ProgramLogin(new object[] { user }, out login, out error);
            Console.WriteLine("ProgramLogin -> " + result + " " + Show(login) + " error '" + error + "'");
            if (result == 0)
            {
                object output;
                Console.WriteLine("Generic -> " + client.Generic(new object[] { "a", "b", 3 }, out output) + " " + Show(output));
                Console.WriteLine("BuscarFechaServidor -> " + client.BuscarFechaServidor());
                int recsOut;
                object parameters = new object[] { 1, 2 };
                object ownerData = "";
                // parameters and ownerData go by ref, so the call can hand back other values in
                // them; only the result and RecsOut are printed.
                object records = client.AS_GetRecords("clientes", -1, out recsOut, 0, "select * from clientes", ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords -> " + records + " RecsOut " + recsOut);
                Console.WriteLine("EjecutarSQL -> " + client.EjecutarSQL(new object[] { "update salidas set estado = 1" }, out output, out error) + " " + Show(output) + " error '" + error + "'");
            }
            client.Dispose();
        }

        private static string Show(object value)
        {
            // Only a top-level object[] prints as its items in braces, as {3, b, a}; any other
            // value goes through Convert.ToString, which gives "" for null.
            object[] array = value as object[];
            return array != null ? "{" + string.Join(", ", array) + "}" : Convert.ToString(value);
        }
    }
}
