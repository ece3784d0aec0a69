/*
 * Makes a WCF service callable from COM. KNmProve implements the COM-visible IKNmProve and
 * IAppServer members by forwarding each call to one channel proxy held in com, then turning the
 * results and failures into shapes COM callers can handle. Set_Appserver must run first, because
 * it builds the channel and records the address and port. ProgramLogin records its input, so
 * InicializaServer can rebuild the channel and repeat that login after a connection drop. Seven
 * methods retry once after a CommunicationException, and AS_GetRecords also retries after a
 * timeout. Other failures become COMException, except that ProgramLogin reports connection loss
 * and timeouts as a return of 0.
 */
using System;
using System.ServiceModel;
using KactusDiscovery;
using System.Runtime.InteropServices;
using Midas;

namespace KNmProveBD
{
    /// <summary>
    /// COM clients bind to this fixed GUID as the interface identity. Changing it, or reordering
    /// these members, changes the contract that registered clients were built against.
    /// </summary>
    [Guid("758EF316-11DC-460E-8F73-F60CD1CA172E")]
    [ComVisible(true)]
    public interface IKNmProve
    {

        #region Miembros de IAppServer

        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// A return of 1 means the login was refused; InicializaServer depends on that code.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(object pDataIN, out  object pDataOUT, out string pStError);
        #endregion
    }
    /// <summary>
    /// AutoDual generates a class interface that clients can reach both early-bound and through
    /// IDispatch. Late-bound clients create the object by its ProgId, and the GUID is the class
    /// identity in the registry.
    /// </summary>
    [Guid("34F4557C-8C16-47F9-8D49-A25C44B67685")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmProveBD.KNmProve")]
    public class KNmProve : IKNmProve, IAppServer, IDisposable
    {
        /// <summary>
        /// Inactivity text that tells the user to log in again. It is appended to the exception
        /// type name when a call times out or, in several methods, when the connection is lost.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Leaves com null. Until Set_Appserver runs, calls that reach the proxy fail with a
        /// NullReferenceException, which the general catch blocks turn into a COMException.
        /// </summary>
        public KNmProve()
        {

        }
       
        #region Miembros de IAppServer
        /// <summary>
        /// The one live proxy shared by every method. Set_Appserver replaces it, directly or
        /// through InicializaServer, so a retry after a rebuild goes through the new channel.
        /// </summary>
        ServiceReference.IKNmProveWCF com ;
        /// <summary>
        /// Input of the last ProgramLogin call, kept so that InicializaServer can replay the same
        /// login on a new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These receive the replayed login's outputs; only g_Txterror is read, as the COMException
        /// text when the replay returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Address and port from the last Set_Appserver call, which InicializaServer reuses
        /// unchanged.
        /// </summary>
        private string g_direccion;
        private string g_puerto;

        /// <summary>
        /// Rebuilds the channel from the stored address and port, then repeats the last login on
        /// it. The contract requires sessions, and a new channel starts a new session.
        /// </summary>
        private void InicializaServer()
        {
            // cambia de direccion o puerto si se perdio la conexion
            Set_Appserver(g_direccion, g_puerto);
            // A result of 1 is raised with the server's text. If the connection or a timeout fails
            // inside ProgramLogin, it returns 0, so this does not throw and the caller's retry
            // still goes ahead on the new channel.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            
        }


        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object objetoRetorno = com.AS_ApplyUpdates( ProviderName,Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM marshals as a variant Null
                // rather than Empty.
                return objetoRetorno== null ? System.DBNull.Value : objetoRetorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Service faults keep only their message, without the type name prefix that the
                // general catch adds.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }

            catch (System.ServiceModel.CommunicationException ex)
            {
                // If the rebuild or the retry throws, the exception leaves this catch as it is,
                // because sibling catch blocks do not handle it. The caller may then see a raw
                // CommunicationException or the login COMException.
                InicializaServer();
                object objetoRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return objetoRetorno == null ? System.DBNull.Value : objetoRetorno;
            }
            catch (System.TimeoutException ex)
            {
                // The server may already have applied the delta, so a timeout is not retried. The
                // caller gets the inactivity text and has to log in again.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }

            catch (Exception ex)
            {
                // Type name and message are joined with no separator; for example, a failed cast
                // yields "System.InvalidCastExceptionSpecified cast is not valid."
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, [OptionalAttribute] string CommandText, [MarshalAs(UnmanagedType.Struct), InAttribute, OutAttribute, OptionalAttribute] ref object Params, [MarshalAs(UnmanagedType.Struct), InAttribute, OutAttribute, OptionalAttribute] ref object OwnerData)
        {
            // COM callers may omit CommandText, which then arrives as null, so the proxy is given
            // an empty string instead.
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull) 
            Params = "";
            object[] param;
            // A COM array arrives as object[] and is passed through; any other value is wrapped.
            // For example, Params = 7 becomes { 7 }, and a DBNull, already replaced by "", becomes
            // { "" }.
            if ((Params is object[])  && !(Params is System.DBNull))
                param = (object[])Params;
            else
            {
                param = new object[1];
                param[0] = Params;
            }
            try
            {

                 // param goes by ref, but the caller's Params is then set to "", so values the
                 // service writes back through param do not reach the caller. OwnerData and
                 // RecsOut do flow back.
                 object objetoRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                 Params = "";
                 return objetoRetorno;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                 object objetoRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                 Params = "";
                 return objetoRetorno;

            }
            catch (System.TimeoutException ex)
            {
                // Unlike the other AS_ methods, a timeout here is retried after the channel is
                // rebuilt and the login repeated.
                InicializaServer();
                 object objetoRetorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                 Params = "";
                 return objetoRetorno;

            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] param;
            // Data must be DBNull or an object[]. The cast runs before the try block, so another
            // type raises InvalidCastException to the caller unwrapped. DBNull becomes { "" }.
            if (!(Data is System.DBNull))
                param = (object[])Data;
            else
            {
                param = new object[1];
                param[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, param);

            }
            catch (System.TimeoutException ex)
            {
                // Unlike AS_GetRecords, a timeout here is not retried. The caller gets the
                // inactivity text and has to log in again.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // A lost connection is rebuilt and the request repeated once; a timeout is
                // reported with the inactivity text instead.
                InicializaServer();
                return com.AS_GetProviderNames();

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }

            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                // Retried once on the rebuilt channel, passing the same OwnerData reference the
                // first attempt received.
                return com.AS_GetParams(ProviderName, ref OwnerData);
                

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                // Same single retry as the other read requests; RequestType and Row are sent
                // unchanged.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // A lost connection is not retried here, unlike the other AS_ methods; only its
                // message is passed on, without a type name.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
                
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

       
        #endregion

        /// <summary>
        /// The address values are stored so that InicializaServer can rebuild the channel after a
        /// drop. Each call releases the previous channel and replaces com with a channel from a
        /// new wrapper.
        /// </summary>
        public  void Set_Appserver(string valueA, string valueB)
        {
            g_direccion = valueA;
            g_puerto = valueB;
            // On the first call com is still null, so nothing is released.
            Dispose();
            
            com = new ServiceWrapper<ServiceReference.IKNmProveWCF>(valueA, valueB).Channel;

        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// Set_Appserver calls this before each replacement, and IDisposable users may call it too.
        /// com keeps its reference afterwards, so only a later Set_Appserver makes the object
        /// usable again.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel throws if Close is called, so it is aborted instead. A
                // channel in any other state gets an orderly Close, and is aborted when that Close
                // fails because the connection was lost.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    try
                    {
                        ((IClientChannel)com).Close();
                    }
                    catch (System.ServiceModel.CommunicationException)
                    {
                        ((IClientChannel)com).Abort();
                    }
                    catch (System.TimeoutException)
                    {
                        ((IClientChannel)com).Abort();
                    }
                }
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so even a refused login becomes the input that
                // InicializaServer replays.
                g_data_in = p_data_in;
                
                // The cast is inside the try block, so a non-array input ends in the general catch
                // as a COMException carrying only its message.
                object[] param0 = (object[])p_data_in;
               
                object[] param1;

                // The proxy fills an object[]; it goes back through the object out parameter,
                // which COM receives as a variant array.
                int returnVal = com.ProgramLogin(param0, out param1, out p_txtError);
                p_data_out = param1;


                return returnVal;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex) 
            {
                // A lost connection or timeout is returned as 0, with a boxed 0 as output and the
                // message in p_txtError, rather than thrown. Callers must check p_txtError as well
                // as the code.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;

            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] param0;
            // DBNull input becomes { "" }. Any other non-array value fails the cast before the try
            // block and is not converted to a COMException.
            if (pDataIN is System.DBNull) 
            {
                param0 = new object[1];
                param0[0] = "" ;
            }
            else 
            param0 = (Object[])pDataIN;
            try
            {
                Object[] param1;
                // A single attempt: unlike EjecutarSQL, Generic never rebuilds the channel.
                int returnVal = com.Generic(param0, out param1);
                pDataOUT = param1;
                return returnVal;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // A dropped connection is reported with the inactivity text, so the user logs in
                // again rather than the call retrying.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }

            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public DateTime BuscarFechaServidor()
        {
            try
            {
                // No retry. From here on, the type name and text are joined with two spaces, for
                // example "System.TimeoutException  " followed by the inactivity text.
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
                
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
                
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Fire-and-forget from the caller's view: nothing is returned, so only an
                // exception signals failure.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
                
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // The array cast is inside the try block, so a non-array argument becomes a
                // COMException naming InvalidCastException.
                Object[] param0 = (object[])pArrPrograma;
                Object[] param1;
                // pDataOUT is assigned only after the proxy returns; on any failure the method
                // throws, so callers never see a partial output.
                com.BuscarPathProgramaArreglo(param0, pStParams, pStTipUsua, pStCodUsua, out param1);
                pDataOUT = param1;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
                
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                // Same in-try cast as above; the proxy's integer result is returned unchanged to
                // the COM caller.
                Object[] param0 = (object[])pDataIN;
                return com.GenerarRMT(param0);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
                
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
       
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                // A non-array argument becomes a COMException here too, and there is no retry
                // after a lost connection.
                Object[] param0 = (object[])pDataIN;
                com.AsignaEmpresa(param0);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
                
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out  object pDataOUT, out string pStError)
        {
            try
            {
                Object[] param0 = (object[])pDataIN;
                Object[] param1;
                // pStError comes straight from the service, and pDataOUT receives the returned
                // object[].
                int returnVal = com.EjecutarSQL(param0, out param1, out pStError);
                pDataOUT = param1;
                return returnVal;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // After the rebuild and repeated login, the statement is sent once more. The input
                // is cast again because the try block's locals are not in scope in this catch.
                InicializaServer();
                Object[] param0 = (object[])pDataIN;
                Object[] param1;
                int returnVal = com.EjecutarSQL(param0, out param1, out pStError);
                pDataOUT = param1;
                return returnVal;

            }
            catch (System.TimeoutException ex)
            {
                // The server may already have run the statement, so a timeout is not retried.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                // Any failure of the retry itself, though, bypasses this catch and reaches the
                // caller unconverted.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
      
    }

   
}
