/*
 * Exposes a COM object that forwards a Midas app-server interface and a set of business operations
 * to a session-based WCF service channel held in `com`. `Set_Appserver` must be called before
 * anything else, because it builds the channel from the server and port. `ProgramLogin` records
 * its input so that `InicializaServer` can later rebuild the channel and replay that login. Each
 * method turns WCF faults and other exceptions into `COMException`, so COM callers see a single
 * error type. Several methods respond to a communication failure, and two also to a timeout, by
 * reconnecting and resending the call once. `DBNull` inputs and null results are reshaped into
 * values the other side accepts.
 */
using Midas;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using ServicioFormularios = KGdPecabBD.ServiceReference;
using KactusDiscovery;


namespace KGdPecabBD
{
    
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KGdPecabBD.KGdPecab")]
    [ComVisible(true)]
    [Guid("2D7CFD82-A74A-4B36-A3DF-4B78200FD531")]
    public class KGdPecab : IKGdPecab, IAppServer, IDisposable
    {
        /// <summary>
        /// User-facing session-timeout text. It is appended to the exception's type name: directly
        /// in the `AS_` methods and `Generic`, and after two spaces in the later methods.
        /// </summary>
        string Message = @"El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Channel proxy for every remote call; it stays null until `Set_Appserver` runs. A call
        /// made earlier dereferences null, and the general catch clause reports that as a
        /// `COMException`.
        /// </summary>
        private ServicioFormularios.IKGdPecabWCF com;
        
        /// <summary>
        /// Input of the most recent `ProgramLogin`, kept so `InicializaServer` can repeat the login
        /// on a fresh channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of a replayed login; nothing else reads it.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text of a replayed login, thrown by `InicializaServer` when that login returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Server and port from the last `Set_Appserver`, reused when the channel is rebuilt.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        #region MIDAS

        /// <summary>
        /// Forwards a Midas delta and returns the server's result. On a communication failure it
        /// reconnects and resends once. An exception from the resend is not caught by the sibling
        /// clauses, so it reaches the caller as WCF threw it.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object vRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes `DBNull.Value`, so the COM caller receives a variant
                // rather than a null reference.
                if (vRes == null)
                    return DBNull.Value;

                return vRes;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Service faults pass on only their message, without the type name added by the
                // other clauses.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object vRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (vRes == null)
                    return DBNull.Value;

                return vRes;
            }
            catch (TimeoutException tex)
            {
                // Reconnects but does not resend: the server may already have applied the delta.
                InicializaServer();
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception x)
            {
                // Any other error, including a null `com`, is reported as the type's full name
                // immediately followed by its message.
                throw new COMException(x.GetType().FullName + x.Message);
            }
        }
        /// <summary>
        /// Normalizes the inputs before sending. A null command becomes "". `DBNull` params become
        /// the one-element array [""]. A scalar such as 5 becomes [5]. An `object[]` is sent as it
        /// is. This method resends once after a communication failure and also after a timeout.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText,
                                    ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";

            if (Params is DBNull) Params = "";

            object[] pDataAEnvio;

            if (!(Params is DBNull) && Params is object[])
                pDataAEnvio = (object[])Params;
            else
            {
                pDataAEnvio = new object[1];
                pDataAEnvio[0] = Params;
            }
            try
            {
                object vRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataAEnvio,
                                                ref OwnerData);
                // The caller's ref `Params` is reset to "" after each successful call; values the
                // server writes back into `pDataAEnvio` are not copied to it.
                Params = "";
                return vRes;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object vRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataAEnvio,
                                                ref OwnerData);
                Params = "";
                return vRes;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object vRes = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataAEnvio,
                                                ref OwnerData);
                Params = "";
                return vRes;
            }
            catch (Exception x)
            {
                throw new COMException(x.GetType().FullName + x.Message);
            }
        }
        /// <summary>
        /// Expects `Data` to be an `object[]` or `DBNull`, and sends `DBNull` as [""]. The cast
        /// sits outside the try, so a non-array value throws `InvalidCastException` unwrapped.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pDatosEnvio;
            if (!(Data is DBNull)) pDatosEnvio = (object[])Data;
            else
            {
                pDatosEnvio = new object[1];
                pDatosEnvio[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, pDatosEnvio);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pDatosEnvio);
            }
            catch (TimeoutException tex)
            {
                // Here a timeout neither reconnects nor resends; it only reports the
                // session-timeout text.
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception x)
            {
                throw new COMException(x.GetType().FullName + x.Message);
            }
        }
        /// <summary>
        /// Returns the server's provider list. It resends once after reconnecting on a
        /// communication failure; a timeout is only reported.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception x)
            {
                throw new COMException(x.GetType().FullName + x.Message);
            }
        }
        /// <summary>
        /// Forwards a parameter request, passing `OwnerData` by ref so server changes reach the
        /// caller; retry rules match `AS_GetProviderNames`.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
            return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception x)
            {
                throw new COMException(x.GetType().FullName + x.Message);
            }
        }
        /// <summary>
        /// Forwards a row request with the same single reconnect-and-resend on communication
        /// failure.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception x)
            {
                throw new COMException(x.GetType().FullName + x.Message);
            }
        }
        /// <summary>
        /// Runs a command with no retry at all: communication failures are wrapped with their own
        /// message, and ref `Params` and `OwnerData` carry back whatever the server set.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {              
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                throw new COMException(cex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception x)
            {
                throw new COMException(x.GetType().FullName + x.Message);
            }
        }

        #endregion

        /// <summary>
        /// COM activation needs this public parameterless constructor; it leaves `com` null, so
        /// `Set_Appserver` must follow.
        /// </summary>
        public KGdPecab()
        {
            
        }

        /// <summary>
        /// Rebuilds the channel from the saved server and port, then replays the saved login. A
        /// result of 1 throws its error text. Because `ProgramLogin` turns communication failures
        /// and timeouts into a return of 0, a reconnect whose login cannot reach the server does
        /// not throw here.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Replaces the current channel. Each call builds a new wrapper and aborts any previous
        /// channel, ending its old session.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            // Saved before the channel is built so later reconnects target the same endpoint.
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            // The cast relies on `com` being a WCF channel proxy, which implements
            // `IClientChannel`. `Abort` tears the channel down at once, without the close
            // handshake.
            if (com != null) ((IClientChannel)com).Abort();
            com = new ServiceWrapper<ServicioFormularios.IKGdPecabWCF>(pStServidor, pStPuerto).Channel;
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }

        #region IKPersonalLogico Members
      
        /// <summary>
        /// Logs in on the current channel and returns the server's result code. The input is stored
        /// before the cast, so even a failed attempt replaces the replay data.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // A non-array input throws `InvalidCastException`; the general clause wraps it
                // with the message only.
                object[] oArreglo = (object[])p_data_in;
                object[] oSalida;
                int numero = com.ProgramLogin(oArreglo, out oSalida, out p_txtError);
                p_data_out = oSalida;
                return numero;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                // Communication failures and timeouts do not throw here: the caller gets 0, an
                // output of 0 and the exception message as error text.
                p_data_out = 0;
                p_txtError = cex.Message;
                return 0;
            }
            catch (TimeoutException tex)
            {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 0;
            }
            catch (System.Exception x)
            {
               throw new COMException(x.Message);
            }
        }

        /// <summary>
        /// Sends a generic request; `DBNull` input becomes [""], and a non-array input fails its
        /// cast outside the try. There is no retry. A communication failure is reported with the
        /// session-timeout text instead of its own message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arrParametros;
            if (pDataIN is DBNull)
            {
                arrParametros = new object[1];
                arrParametros[0] = "";
            }
            else arrParametros = (object[])pDataIN;
            try
            {
                object[] arrSalida;
                int numero = com.Generic(arrParametros, out arrSalida);
                pDataOUT = arrSalida;
                return numero;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (System.Exception x)
            {
                throw new COMException(x.GetType().FullName + x.Message);
            }
        }


        /// <summary>
        /// Returns the server's date and time without retry; every non-fault error carries the type
        /// name and two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message); 
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }               
        }

        /// <summary>
        /// Forwards a program code with no result and no retry; non-fault errors are reported with
        /// type name and timeout text.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas( pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
               
               throw new COMException(ex.Message);   
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the program array and receives one returned array. The cast is inside the try, so
        /// a non-array argument becomes a `COMException` with the type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arrPrograma = (object[])pArrPrograma; //ARREGLO DE PROGRAMAS
                object[] arrReturn;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out arrReturn);
                pDataOUT = arrReturn; //PATH, ARREGLO POR PROGRAMA
                
            }
            catch (System.ServiceModel.FaultException ex)
            {
                
                throw new COMException(ex.Message); 
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the parameter array and returns the server's integer result, without retry.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] objParam = (object[])pDataIN;
                return com.GenerarRMT(objParam);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                
                throw new COMException(ex.Message); 
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the parameter array with no result and no retry, using the same error wrapping
        /// as `GenerarRMT`.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] objParam = (object[])pDataIN;
                com.AsignaEmpresa(objParam);

            }
            catch (System.ServiceModel.FaultException ex)
            {
               
                throw new COMException(ex.Message); 
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        /// <summary>
        /// Runs a server-side SQL request, returning its code, output array and error text. After a
        /// communication failure or a timeout it reconnects and resends once.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] objParam = (object[])pDataIN;
                object[] pDataLocal;
                int iResult = com.EjecutarSQL(objParam, out pDataLocal, out pStError);
                pDataOUT = pDataLocal;
                return iResult;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object[] pDataLocal;
                // The input is cast again because the array declared in the try block is out of
                // scope here.
                object[] objParam = (object[])pDataIN;
                int iResult = com.EjecutarSQL(objParam, out pDataLocal, out pStError);
                pDataOUT = pDataLocal;
                return iResult;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pDataLocal;
                object[] objParam = (object[])pDataIN;
                int iResult = com.EjecutarSQL(objParam, out pDataLocal, out pStError);
                pDataOUT = pDataLocal;
                return iResult;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region IDisposable Members

       

        /// <summary>
        /// A faulted channel is aborted because `Close` on a faulted WCF channel throws; any other
        /// state is closed normally. `com` is not cleared afterwards.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// COM-visible interface for the non-Midas operations; the Midas `AS_` methods reach COM
    /// through `IAppServer`. Its Guid fixes its identity, and adding or reordering members changes
    /// the layout that early-bound COM clients rely on.
    /// </summary>
    [ComVisible(true)]
    [Guid("F6D810DD-0F7C-4D49-9DE3-C73F7567F5B4")]
    public interface IKGdPecab
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
