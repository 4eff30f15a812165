/*
 * Exposes a COM-callable facade that forwards each call to a WCF service channel and turns that
 * channel's failures into COMException. Set_Appserver has to run first: it records the two
 * endpoint values and builds the channel held in com, and the forwarding methods have no channel
 * before that. ProgramLogin stores its input in g_data_in. On a communication failure, and in some
 * methods also on a timeout, InicializaServer rebuilds the channel from the stored endpoint values
 * and replays that login, and the call is then retried once. COM arguments arrive as object and
 * are cast or wrapped into the object[] shapes the contract takes.
 */
using Midas;
using System;
using System.Runtime.InteropServices;
//my Namespaces
using System.ServiceModel;
using KactusDiscovery;

namespace KNmNcmcoBD
{
    /// <summary>
    /// With AutoDual, COM clients get a dual interface generated from this class's public members
    /// as well as the implemented interfaces, registered under the given Guid and ProgId.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("CF1F0082-8BD9-4118-8DFD-953244186C3C")]
    [ProgId("KNmNcmcoBD.KNmNcmco")]
    public class KNmNcmco : IAppServerFacade, IAppServer, IDisposable
    {
        /// <summary>
        /// The channel is created by Set_Appserver and replaced on every reconnect. The casts to
        /// IClientChannel in Set_Appserver and Dispose depend on it being a WCF client channel.
        /// </summary>
        private ServiceReference.IKNmNcmcoWCF com;
        /// <summary>
        /// Holds the last ProgramLogin input so InicializaServer can send the same login again
        /// after rebuilding the channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of a replayed login. Nothing shown reads it afterwards.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Receives the error text of a replayed login, which becomes the COMException message when
        /// that login returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Stored by Set_Appserver so InicializaServer can rebuild the channel with the same
        /// arguments.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        //Metodo para la llamada del interfaz IAppServer
        #region PublicIAppServer

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
                 out int ErrorCount, ref object OwnerData)
        {
            // Service faults are rethrown with only their message. Communication failures and
            // timeouts trigger one reconnect and retry, and anything else is rethrown with its
            // type name put in front of its message.
            try
            {
                var val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value so that the COM caller receives a Null
                // variant instead of an empty one.
                return val == null ? DBNull.Value : val;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The retry sits outside the try, so an exception it throws reaches the caller
                // unwrapped, not as a COMException. InicializaServer can also throw its own
                // COMException before the retry runs.
                var val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return val == null ? DBNull.Value : val;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                var val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return val == null ? DBNull.Value : val;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
                  string CommandText, ref object Params, ref object OwnerData)
        {
            // The contract is handed an empty string rather than null for CommandText.
            if (CommandText == null)
                CommandText = "";
            // A DBNull Params first becomes an empty string and is then wrapped below, so the
            // service receives a one-element array holding an empty string.
            if (Params == System.DBNull.Value)
                Params = "";
            object[] Params2;
            // Any non-array value, such as a single scalar, is wrapped as element 0 because the
            // contract only takes object[].
            if (Params is object[])
            {
                Params2 = (object[])Params;
            }
            else
            {
                Params2 = new object[1];
                Params2[0] = Params;
            }

            try
            {
                var val = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                // Whatever the service writes back into Params2 is not copied to the caller: the
                // caller's Params is always reset to an empty string after a successful call.
                Params = "";
                return val;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var val = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                Params = "";
                return val;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                var val = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                Params = "";
                return val;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Data2;
            // Any value other than DBNull is cast directly to object[]. This happens before the
            // try, so a non-array value throws InvalidCastException straight to the caller.
            if (!(Data is System.DBNull))
            {
                Data2 = (object[])Data;
            }
            else
            {
                Data2 = new object[1];
                Data2[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, Data2);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only a communication failure is retried here. A timeout is reported at once.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Data2);
            }
            catch (System.TimeoutException tex)
            {
                // No separator is added, so the text reads as the exception type name followed
                // directly by the Message field, for example "System.TimeoutException" immediately
                // followed by that text.
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                // Like AS_DataRequest, this retries once after reconnecting on a communication
                // failure, and reports a timeout without retrying.
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType,
                      ref object OwnerData)
        {
            try
            {
                // Row is passed through uncast, unlike Data in AS_DataRequest.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params,
                 ref object OwnerData)
        {
            try
            {
                // Unlike the other IAppServer methods, this one never reconnects: a communication
                // failure is reported with just its message.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// This fixed text is appended to the exception type name in the timeout and communication
        /// handlers that report the failure instead of reconnecting.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        #region IProgramLogin
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so a login that fails is still the one that a later
                // reconnect replays.
                g_data_in = p_data_in;
                object[] p_data_out2;
                // p_data_in must be an object[]. Any other non-null value throws
                // InvalidCastException, which is wrapped by the last catch.
                var val = com.ProgramLogin((object[])p_data_in, out p_data_out2, out p_txtError);
                p_data_out = p_data_out2;
                return val;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication failures and timeouts are reported through the out values with a
                // return of 1, the login failure that callers and InicializaServer test for.
                p_data_out = 0;
                // p_data_out is set to a boxed integer 0, not an array, so callers should check
                // the return value before treating it as output data.
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }

        }
        #endregion

        #region IGeneric
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_in;
            // A DBNull input is sent as a one-element array holding an empty string. Any other
            // value must already be an object[].
            if (pDataIN is DBNull)
            {
                p_in = new object[1];
                p_in[0] = "";
            }
            else
            {
                p_in = (object[])pDataIN;
            }

            try
            {
                object[] p_data_out;
                var val = com.Generic(p_in, out p_data_out);
                pDataOUT = p_data_out;
                return val;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Generic never reconnects: communication failures and timeouts both surface as
                // COMException carrying the type name and the Message field.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region IMethodsPublic

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // The methods in this region separate the type name from the message with two
                // spaces, unlike the IAppServer methods.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {

            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] p_data_out;
                // The service's output array is returned to the COM caller boxed as object.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out p_data_out);
                pDataOUT = p_data_out;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // A non-array pDataIN fails in the cast inside the try and is reported through the
                // last catch as an InvalidCastException.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Of the methods in this region, only this one reconnects and retries, on both
        /// communication failures and timeouts.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] p_data_out;
                var val = com.EjecutarSQL((object[])pDataIN, out p_data_out, out pStError);
                pDataOUT = p_data_out;
                return val;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // Any out values already set by the failed first call are overwritten by this
                // second call.
                object[] p_data_out;
                var val = com.EjecutarSQL((object[])pDataIN, out p_data_out, out pStError);
                pDataOUT = p_data_out;
                return val;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] p_data_out;
                var val = com.EjecutarSQL((object[])pDataIN, out p_data_out, out pStError);
                pDataOUT = p_data_out;
                return val;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region IDisposable Members
        private void InicializaServer()
        {
            // The channel has to be rebuilt before the login is replayed, because ProgramLogin
            // sends the login over whatever channel com holds at that moment.
            Set_Appserver(g_valueA, g_valueB);
            // Only a return of 1 is treated as a login failure. ProgramLogin also returns 1 when
            // it hits a communication error or timeout.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                // Throwing here stops the retry in the calling catch block, so the caller receives
                // the login error text instead of a second failed call.
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// The endpoint values are kept for reconnects. Each call aborts the old channel, which
        /// may be faulted or dead after a failure, and builds a new one.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            this.g_valueA = valueA;
            this.g_valueB = valueB;
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<ServiceReference.IKNmNcmcoWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            // Close on a faulted channel throws, so a faulted channel is aborted instead. Any
            // other state gets an orderly Close.
            if (com != null)
            {
                var channel = (IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// This is the COM interface for the setup, login and application calls that IAppServer does
    /// not cover. KNmNcmco implements it with the same signatures, taking arrays as object and
    /// returning outputs as object.
    /// </summary>
    [ComVisible(true)]
    [Guid("75A50953-1964-4681-BC0E-8CDF6300F290")]
    public interface IAppServerFacade
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

}
