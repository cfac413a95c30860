/*
 * Exposes a WCF session service to COM clients. Each public method turns the COM variants it
 * receives into object arrays, forwards the call over the channel held in com, and passes back the
 * results or a COMException. Set_Appserver must run first to open the channel. ProgramLogin
 * records its input so that InicializaServer can later reopen the channel with the stored host and
 * port and log in again. Most provider calls catch a CommunicationException, reconnect through
 * InicializaServer and repeat the call once, while the remaining methods report every failure
 * without retrying. Dispose closes the channel, or aborts it when it is faulted.
 */
namespace KNmPlssgBD
{
    using System;
    using KNmPlssgBD.ServiceReference;
    using System.Runtime.InteropServices;
    using KactusDiscovery;
    using System.ServiceModel;

    /// <summary>
    /// The fixed Guid and ProgId identify the class to COM callers, and AutoDual also publishes a
    /// class interface built from all public members, including the Midas.IAppServer methods.
    /// </summary>
    [Guid("654C7440-4CFD-45A2-90E1-60D6B0A0C185")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmPlssgBD.KNmPlssg")]
    public class KNmPlssg : IAppServerCom, Midas.IAppServer, IDisposable
    {
        #region <Atributos>
        /// <summary>
        /// Proxy channel for the current session. It stays null until Set_Appserver runs, so any
        /// call made before that fails with a NullReferenceException, which the catch blocks wrap
        /// in a COMException.
        /// </summary>
        private IKNmPlssgWCF com;

        /// <summary>
        /// Text added after the exception type name when a timeout or lost connection is reported.
        /// The provider calls and Generic join the two with no separator, and BuscarFechaServidor
        /// onward join them with two spaces.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #endregion

        #region <Variables>

        /// <summary>
        /// Login input from the last ProgramLogin call, kept so InicializaServer can replay it
        /// after a reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Output of the replayed login. Nothing in the shown code reads it afterwards.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text from the replayed login, which becomes the COMException message when the
        /// relogin returns 1.
        /// </summary>
        private String g_Txterror;
        /// <summary>
        /// Endpoint stored by Set_Appserver so the channel can be rebuilt against the same host and
        /// port.
        /// </summary>
        private string g_host;
        private string g_port;
        #endregion

        // Constructor
        public KNmPlssg() { }

        /// <summary>
        /// Rebuilds the channel from the stored endpoint and replays the stored login. Only a
        /// result of 1 raises a COMException carrying the service's error text. Any other value
        /// lets the caller go on to its retry, including the 0 that ProgramLogin returns when the
        /// login call itself hits a communication error or timeout. Set_Appserver and ProgramLogin
        /// must both have run earlier for the replay to use real values.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }


        #region <Propiedades>

        public void Set_Appserver(string host, string port)
        {
             
            // Stored before the channel is built so InicializaServer can reconnect to the same
            // endpoint later.
            g_host = host;
            g_port = port;
            // Each call creates a new channel, with a new session on the service side. The previous
            // channel, faulted or not, is aborted so that its connection and session are released.
            if (com != null) { ((IClientChannel)com).Abort(); }
            com = new ServiceWrapper<IKNmPlssgWCF>(host, port).Channel;

        }

        #endregion

        #region <Eventos>
        //Evento disparado cuando hay un error en el canal
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Cierra el canal de comunicación
        /// </summary>
        public void Dispose()
        {
            // There is nothing to release if Set_Appserver never ran.
            if (com != null)
            {
                // Calling Close on a faulted WCF channel throws, so a faulted channel is aborted
                // instead.
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }
            }
        }



        #region <IAppServer>

        /// <summary>
        /// On a communication error, reconnects and retries once. The retry sits outside the try, so
        /// its exceptions reach the caller without being wrapped. Timeouts are reported with Message
        /// and are not retried, since the service may already have applied the delta.
        /// </summary>
        public Object AS_ApplyUpdates(String ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            try
            {
                object v = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which a COM caller receives as a Null
                // variant rather than an empty object reference.
                if (v == null) { return DBNull.Value; } else { return v; }

            }
            catch (FaultException fe)
            {
                // Service faults pass on only their own message, without the type-name prefix that
                // the other catch blocks add.
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                this.InicializaServer();
                object v = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (v == null) { return DBNull.Value; } else { return v; }
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Turns the COM inputs into the shapes the contract needs: a null CommandText becomes an
        /// empty string and Params always becomes an object array.
        /// </summary>
        public Object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            if (CommandText == null) { CommandText = ""; }
            // DBNull becomes "" and is then wrapped below. For example, DBNull gives {""}, a
            // single value 5 gives {5}, and an existing object[] is passed as is.
            if (Params is DBNull) { Params = ""; }


            Object[] ParamArray;
            if (Params is Object[])
            {
                ParamArray = (Object[])Params;
            }
            else
            {
                ParamArray = new Object[1];
                ParamArray[0] = Params;
            }

            try
            {


                object v = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamArray, ref OwnerData);
                // On return, the caller's Params is always reset to an empty string, so whatever
                // the service writes back into ParamArray is not passed on.
                Params = "";
                return v;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                this.InicializaServer();
                object v = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamArray, ref OwnerData);
                Params = "";
                return v;
            }
            catch (TimeoutException te)
            {
                // Unlike the other provider calls, a timeout here also triggers a reconnect and a
                // repeat of the request. Exceptions from that retry reach the caller unwrapped.
                this.InicializaServer();
                object v = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamArray, ref OwnerData);
                Params = "";
                return v;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        public Object AS_DataRequest(string ProviderName, Object Data)
        {



            Object[] ParamArray;
            // Any Data that is not DBNull must be an object[]. The cast runs before the try, so
            // another type throws InvalidCastException to the caller without being wrapped. DBNull
            // is sent as {""}.
            if (!(Data is DBNull))
            {
                ParamArray = (Object[])Data;
            }
            else
            {
                ParamArray = new Object[1];
                ParamArray[0] = "";
            }


            try
            {
                return com.AS_DataRequest(ProviderName, ParamArray);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                // Reconnects and sends the same ParamArray once more. Timeouts below are reported
                // without a retry.
                this.InicializaServer();
                return com.AS_DataRequest(ProviderName, ParamArray);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Uses the same pattern of one reconnect and retry on a communication error. There are no
        /// arguments to adjust.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                this.InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference to both attempts. A communication error leads to a
        /// reconnect and a single retry.
        /// </summary>
        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                this.InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row and RequestType are forwarded unchanged. A communication error leads to one retry
        /// after reconnecting.
        /// </summary>
        public Object AS_RowRequest(String ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                this.InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Unlike the other provider calls, a communication error is not retried here. It is
        /// reported as a COMException carrying only its own message.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        #endregion

        /// <summary>
        /// Login de programa
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            // Communication errors and timeouts do not throw. They return 0, with the exception
            // message in p_txtError and a boxed 0 in p_data_out, so the return value alone cannot
            // tell them apart from a plain 0 result.
            try
            {
                // Stored before the cast, so InicializaServer replays exactly this input even if
                // this call fails.
                g_data_in = p_data_in;
                // p_data_in must be an object[]. Any other type is caught below and rethrown as a
                // COMException with only the exception message.
                object[] p_data_in_wcf = (object[])p_data_in;
                object[] p_data_out_wcf;
                int v = com.ProgramLogin(p_data_in_wcf, out p_data_out_wcf, out p_txtError);
                p_data_out = p_data_out_wcf;
                return v;
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) { p_data_out = 0; p_txtError = ce.Message; return 0; }
            catch (TimeoutException te) { p_data_out = 0; p_txtError = te.Message; return 0; }
            catch (Exception e) { throw new COMException(e.Message); }
        }

        /// <summary>
        /// Ejecuta una accion para un requerimiento
        /// </summary>
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] arrDataIn;
            // DBNull input is sent as {""}. Any other value must be an object[], and that cast
            // sits outside the try, so a wrong type throws InvalidCastException unwrapped.
            if (pDataIN is DBNull)
            {
                arrDataIn = new Object[1];
                arrDataIn[0] = "";
            }
            else
            {
                arrDataIn = (Object[])pDataIN;
            }




            try
            {
                Object[] arrDataOut;
                int a = com.Generic(arrDataIn, out arrDataOut);
                pDataOUT = arrDataOut;
                return a;
            }

            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                // There is no reconnect here, and a lost connection is reported with Message just
                // like a timeout.
                throw new COMException(ce.GetType().FullName + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Busca la fecha hora del servidor
        /// </summary>
        public DateTime BuscarFechaServidor()
        {

            // None of the calls from here on are retried. Every failure becomes a COMException, so
            // the caller must reconnect on its own.
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The program code is forwarded unchanged. The method returns nothing, so failures show up
        /// only as a COMException.
        /// </summary>
        public void ActualizarSalidas(String pStCodProg)
        {

            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, String pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {

            try
            {
                // pArrPrograma must be an object[]. A wrong type is caught as InvalidCastException
                // and reported with its type name. pDataOUT is set only when the service call
                // succeeds.
                object[] PrArrPrograma = (object[])pArrPrograma;
                object[] pArrDataOut;
                com.BuscarPathProgramaArreglo(PrArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pArrDataOut);
                pDataOUT = pArrDataOut;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(Object pDataIN)
        {

            try
            {
                // The cast follows the same rule as above, and the service's integer result is
                // returned unchanged.
                object[] parrDataIn = (object[])pDataIN;
                return com.GenerarRMT(parrDataIn);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {

            try
            {
                // Any input that is not an object[] raises InvalidCastException, which the last
                // catch reports with its type name.
                object[] ArrDataIN = (object[])pDataIN;
                com.AsignaEmpresa(ArrDataIN);

            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {

            try
            {
                // This cast sits inside the try, so a wrong input type is reported as a
                // COMException and is not retried.
                object[] arrDataIn = (object[])pDataIN;
                object[] arrDataOut;
                int salida = com.EjecutarSQL(arrDataIn, out arrDataOut, out pStError);
                pDataOUT = arrDataOut;
                return salida;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
               // Reconnects and retries once on communication errors. The retry's exceptions reach
               // the caller unwrapped. Timeouts are not retried, since the service may have run it.
               this.InicializaServer();
               // The input is cast again because the first attempt's array was declared inside the
               // try block and is out of scope here.
               object[] arrDataIn = (object[])pDataIN;
               object[] arrDataOut;
                int salida = com.EjecutarSQL(arrDataIn, out arrDataOut, out pStError);
                pDataOUT = arrDataOut;
                return salida;
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

    }
}
