/*
 * Exposes a COM-visible object that forwards each call from a COM client to a WCF service channel
 * and turns service errors into COMException. Set_Appserver builds the channel from a server and
 * port and keeps both values. ProgramLogin keeps its input array, so InicializaServer can later
 * rebuild the channel and log in again with the same values. On CommunicationException or
 * TimeoutException, AS_ApplyUpdates, AS_GetRecords and EjecutarSQL reconnect and repeat the call
 * once. AS_DataRequest, AS_GetProviderNames, AS_GetParams and AS_RowRequest reconnect only on
 * CommunicationException, and the remaining methods just report the error. Dispose closes the
 * channel, or aborts it when it is faulted.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KNmPropaBD.ServiceReference;
using KactusDiscovery;

namespace KNmPropaBD
{
    /// <summary>
    /// Servicio Web -  Compra de materia prima y Buenas Prácticas de Manofactura
    /// Serivicio Web que realiza la conexión del servicio WCF con el ejecutable Win32
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmPropaBD.KNmPropa"), Guid("B6CF3BCC-3F1B-4CE1-ACF5-D76D42E4CFE4")]
    public class KNmPropa : IKNmPropa, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// WCF channel that every forwarding method calls. It stays null until Set_Appserver runs,
        /// so an earlier call fails with a NullReferenceException, which the general catch clause
        /// turns into a COMException.
        /// </summary>
        private IKNmPropaWCF com;
        /// <summary>
        /// Login input saved by ProgramLogin and sent again by InicializaServer. g_data_out only
        /// receives the output of that repeated login, and g_Txterror supplies the text of the
        /// COMException thrown when the repeated login fails.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Server and port stored by Set_Appserver, so a reconnection builds its new channel to the
        /// same endpoint.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        /// <summary>
        /// Fixed inactivity text, placed after the exception type name. It is used when a timeout
        /// is reported, and in some methods also a communication failure, in place of the
        /// exception's own message.
        /// </summary>
        private const string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// COM clients create the object through this parameterless constructor. No channel exists
        /// until Set_Appserver is called.
        /// </summary>
        public KNmPropa()
        {
        }

        #region IAppServer

        /// <summary>
        /// Rebuilds the channel with the stored server and port, then repeats the login with the
        /// stored input, so it relies on earlier Set_Appserver and ProgramLogin calls. A result of
        /// 1, which ProgramLogin also returns for its own communication or timeout errors, raises a
        /// COMException with the error text, and the original call is not repeated.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        public object AS_ApplyUpdates(String ProviderName, object Delta,
                  Int32 MaxErrors, out Int32 ErrorCount, ref object OwnerData)
        {
            try
            {
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply is returned as DBNull.Value, so the COM caller receives a null
                // variant instead of an empty reference.
                return data == null ? System.DBNull.Value : data;
            }
            catch (FaultException e)
            {
                // Service faults pass on only their message, without the type name that is
                // prefixed for other errors.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // The connection is rebuilt and the call is sent once more. An exception thrown by
                // this second attempt is not caught by the sibling catch clauses, so it leaves the
                // method unconverted.
                this.InicializaServer();
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return data == null ? System.DBNull.Value : data;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return data == null ? System.DBNull.Value : data;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut,
                      Int32 Options, String CommandText, ref object Params, ref object OwnerData)
        {
            object[] pParams = null;
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
                CommandText = "";
            // DBNull becomes "", which the next test then wraps into the one-element array {""}.
            if (Params is System.DBNull)
                Params = "";
            // An object[] is passed as it is. Any other value is wrapped, so the integer 5 becomes
            // {5}, because the service contract only accepts object[].
            if (Params is System.Object[] && !(Params is System.DBNull))
            {
                pParams = (object[])Params;
            }
            else
            {
                pParams = new object[1];
                pParams[0] = Params;
            }


            try
            {
                object rs = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                // The caller's Params is cleared to "" after the call, so any values the service
                // wrote back into pParams are never returned to the COM side.
                Params = "";
                return rs;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                object rs = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return rs;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object rs = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return rs;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        public object AS_DataRequest(String ProviderName, object Data)
        {
            object[] pParams;
            // Any Data other than DBNull is cast to object[], while DBNull becomes {""}. The cast
            // runs before the try, so a failed cast reaches the caller as an InvalidCastException.
            if (!(Data is System.DBNull))
                pParams = (object[])Data;
            else
            {
                pParams = new object[1];
                pParams[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, pParams);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_DataRequest(ProviderName, pParams);

            }
            catch (TimeoutException e)
            {
                // Unlike the update and record calls, a timeout here is not retried; it is
                // reported with the inactivity text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Uses the same handling as AS_DataRequest: reconnect and repeat once on
        /// CommunicationException, and inactivity text on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Handles errors like AS_GetProviderNames; the OwnerData reference is handed straight to
        /// the service in both attempts.
        /// </summary>
        public object AS_GetParams(String ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Handles errors like AS_GetProviderNames; Row is forwarded without the DBNull or array
        /// normalisation done in AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(String ProviderName, object Row,
                Int32 RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// This method never reconnects. A communication error is reported with its own message,
        /// and a timeout with the inactivity text.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText,
            ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion IAppServer

        #region IKNmPropa

        /// <summary>
        /// Must run before any other call. Each call builds a new channel through ServiceWrapper
        /// and replaces com with it, and InicializaServer calls it again on reconnection.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            this.g_servidor = pStServidor;
            this.g_puerto = pStPuerto;
            com = new ServiceWrapper<IKNmPropaWCF>(pStServidor, pStPuerto).Channel;
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, so it is available for a reconnection even
                // if this login fails.
                g_data_in = p_data_in;
                object[] pData_out;
                // The COM caller must pass an array. Any other value fails the cast and ends as a
                // COMException through the general catch.
                int resultado = com.ProgramLogin((object[])p_data_in, out pData_out, out p_txtError);
                p_data_out = pData_out;
                return resultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Communication errors and timeouts do not throw. The method returns 1, a boxed 0
                // as output and the exception text, and InicializaServer uses that result to
                // detect a failed login.
                p_data_out=0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pData_in;
            // DBNull input is replaced by {""}. Any other value must be an object[], and that cast
            // runs before the try, so a failure there is not converted.
            if (pDataIN is DBNull)
            {
                pData_in = new object[1];
                pData_in[0] = "";
            }
            else
                pData_in = (object[])pDataIN;
            try
            {
                object[] pData_out;
                int resultado = com.Generic(pData_in, out pData_out);
                pDataOUT = pData_out;
                return resultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Neither communication errors nor timeouts are retried here; both yield the type
                // name followed by the inactivity text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// This method and the four that follow it never reconnect. Each joins the exception type
        /// name and the text with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataOut;
                // The service fills an object[], which is then handed back through the object out
                // parameter that COM callers expect.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // A non-array pDataIN fails the cast inside the try and ends as a COMException
                // naming InvalidCastException. The service's integer result is returned unchanged.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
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
                // As in GenerarRMT, the input must be an object[], and a failed cast becomes a
                // COMException.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataOut;
                int resultado = com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return resultado;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Unlike the other IKNmPropa methods, both communication errors and timeouts
                // trigger a reconnection and one repeated call. pDataOUT and pStError then come
                // from that second call.
                this.InicializaServer();
                object[] pDataOut;
                int resultado = com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return resultado;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object[] pDataOut;
                int resultado = com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return resultado;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        #endregion IKNmPropa

        #region IDisposable Members

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                // Calling Close on a faulted WCF channel throws, so a faulted channel is aborted
                // instead, and any other state is closed normally. Nothing happens when
                // Set_Appserver was never called.
                if (((IClientChannel)com).State == CommunicationState.Faulted) ((IClientChannel)com).Abort();
                else ((IClientChannel)com).Close();
            }
        }

        #endregion IDisposable Members
    }
}
