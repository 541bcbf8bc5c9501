/*
 * Exposes a COM object that forwards each call to a sessionful WCF service channel held in com.
 * Where the contract needs it, the object converts variant arguments to object arrays.
 * Set_Appserver must run first to build the channel, and ProgramLogin next, because
 * InicializaServer replays both with the stored g_ values to rebuild the session when a call
 * fails. Depending on the method, a broken channel or a timeout is retried once after that
 * reconnect, returned as a 0 result with its message, or rethrown. Service faults and other errors
 * reach the COM caller as COMException.
 */
namespace KSoAcccoBD {
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using KactusDiscovery;

    /// <summary>
    /// COM clients register and create the class by its GUID and ProgId, and AutoDual also exposes
    /// the class's own members through a generated dual interface.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("51E15DFC-E35A-43CA-AB9E-4803C1B13893")]
    [ProgIdAttribute("KSoAcccoBD.KSoAccco")]
    public class KSoAccco : IKSoAccco, Midas.IAppServer, IDisposable {
        /// <summary>
        /// This text follows the exception type name for timeouts and channel failures. The AS_
        /// methods and Generic join the two directly, for example System.TimeoutException followed
        /// by this text with no separator. The later methods put two spaces between them.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// The proxy to the service stays null until Set_Appserver runs and is replaced on each
        /// reconnect, so methods must read it again after InicializaServer rather than keep an
        /// older reference.
        /// </summary>
        KSoAcccoBD.ServiceReference.IKSoAcccoWCF com;

        /// <summary>
        /// g_data_in holds the last login input, kept by ProgramLogin so InicializaServer can log
        /// in again; g_data_out only receives the output of that replayed login.
        /// </summary>
        object g_data_in, g_data_out;
        /// <summary>
        /// Error text from the replayed login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// The two channel arguments are kept so InicializaServer can rebuild the channel with the
        /// same values.
        /// </summary>
        string g_valueA, g_valueB;


        /// <summary>
        /// Does no setup: com stays null until Set_Appserver, so an earlier service call fails with
        /// NullReferenceException, which the general catch reports as a COMException.
        /// </summary>
        public KSoAccco() { }

        //Iniciar el servidor
        void InicializaServer() {
            // Builds a fresh channel and then logs in again, because the contract requires a
            // session and a new channel does not carry the old one. Until ProgramLogin has run
            // once, g_data_in is null.
            Set_Appserver(g_valueA, g_valueB);

            // Only a return of 1 stops the reconnect. ProgramLogin returns 0 when the channel
            // itself fails, so in that case the caller still goes on to its retry on the new
            // channel.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// The values are stored before the channel is created, so a later reconnect reuses them
        /// even if creating the channel here throws.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB) {
            g_valueA = valueA;
            g_valueB = valueB;

            // Aborts the previous proxy, which may be faulted, and replaces it; every later call,
            // retries included, uses this channel.
            if (com != null)
                ((IClientChannel)com).Abort();
            // Both values go straight to ServiceWrapper, and the channel it exposes becomes the
            // proxy for every later call.
            com = (new ServiceWrapper<KSoAcccoBD.ServiceReference.IKSoAcccoWCF>(valueA, valueB)).Channel;
        }

        #region Excepciones WCF

        private void OnChannelFaulted(object sender, EventArgs e) {
        }

        /// <summary>
        /// Sends a delta to the service and returns its result. A broken channel leads to one
        /// reconnect and a second send, while a timeout is reported without a retry.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
            out int ErrorCount, ref object OwnerData) {
            object objEscribir;

            try {//Proceso normal
                objEscribir = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is returned as DBNull.Value, which COM interop hands to the caller
                // as a Null variant rather than an empty one.
                if (objEscribir == null)
                    return DBNull.Value;
                else
                    return objEscribir;

            } catch (System.ServiceModel.FaultException fex) {//error controlado
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of the next one; otherwise service faults would trigger a reconnect and a
                // resend.
                throw new COMException(fex.Message);
            } catch (CommunicationException cex) {//Canal averiado
                // An exception from the reconnect or the second call leaves this block unwrapped,
                // because sibling catch clauses do not cover code inside a catch; the same holds
                // for every retry in this class.
                InicializaServer();
                objEscribir = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (objEscribir == null)
                    return DBNull.Value;
                else
                    return objEscribir;

            } catch (TimeoutException tex) {//Error de conexion
                // Not retried: the server may already have applied the delta.
                throw new COMException(tex.GetType().FullName +
                    Message);

            } catch (Exception ex) {//Resto de Errores
                // Any other error, such as a null com, is reported with its type name joined
                // directly to its message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Turns the COM arguments into the string and object[] the contract requires, fetches
        /// records, and retries once after a reconnect on either a channel failure or a timeout.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
            string CommandText, ref object Params, ref object OwnerData) {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";

            object[] vParam;

            // Once the substitution above has run, Params cannot be DBNull, so only the array test
            // decides. For example, DBNull becomes "" and is then sent as {""}, while {1, "x"} is
            // sent as is.
            if (Params is Object[] & !(Params is DBNull))
                vParam = (Object[])Params;
            else {
                vParam = new object[1];
                vParam[0] = Params;
            }

            object objRegistros;

            try {
                objRegistros = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options,
                    CommandText, ref vParam, ref OwnerData);
                // Params is reset to an empty string for the caller, so whatever the service wrote
                // back into vParam is not returned through it.
                Params = "";
                return objRegistros;

            } catch (System.ServiceModel.FaultException fex) {
                throw new COMException(fex.Message);

            } catch (CommunicationException cex) {
                InicializaServer();
                objRegistros = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options,
                    CommandText, ref vParam, ref OwnerData);
                Params = "";
                return objRegistros;

            } catch (TimeoutException tex) {
                // A timeout here is also answered with a reconnect and one more read.
                InicializaServer();
                objRegistros = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options,
                    CommandText, ref vParam, ref OwnerData);
                Params = "";
                return objRegistros;

            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Data must be DBNull or an object[], and a DBNull is sent as {""}. The cast runs before
        /// the try, so any other value raises InvalidCastException directly rather than a
        /// COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data) {
            object[] vParam;

            if (!(Data is DBNull))
                vParam = (object[])Data;
            else {
                vParam = new Object[1];
                vParam[0] = "";
            }

            try {

                return com.AS_DataRequest(ProviderName, vParam);
            } catch (System.ServiceModel.FaultException fex) {
                throw new COMException(fex.Message);
            } catch (CommunicationException cex) {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, vParam);
            } catch (TimeoutException tex) {
                throw new COMException(tex.GetType().FullName +
                    Message);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

       
        /// <summary>
        /// AS_GetProviderNames, AS_GetParams and AS_RowRequest share one pattern: a channel failure
        /// gets one reconnect and a repeat call, while a timeout is rethrown with Message.
        /// </summary>
        public object AS_GetProviderNames() {
            try {
                return com.AS_GetProviderNames();
            } catch (System.ServiceModel.FaultException fex) {
                throw new COMException(fex.Message);
            } catch (CommunicationException cex) {
                InicializaServer();
                return com.AS_GetProviderNames();
            } catch (TimeoutException tex) {
                throw new COMException(tex.GetType().FullName +
                    Message);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            try {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            } catch (System.ServiceModel.FaultException fex) {
                throw new COMException(fex.Message);
            } catch (CommunicationException cex) {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            } catch (TimeoutException tex) {
                throw new COMException(tex.GetType().FullName +
                    Message);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
            try {

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            } catch (System.ServiceModel.FaultException fex) {
                throw new COMException(fex.Message);
            } catch (CommunicationException cex) {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            } catch (TimeoutException tex) {
                throw new COMException(tex.GetType().FullName +
                    Message);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ calls, a channel failure here is not retried, and its message alone
        /// becomes the COMException text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }catch (System.ServiceModel.FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName +
                    Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Forwards the login array and returns the service's code. Channel failures and timeouts
        /// are not thrown: the method returns 0, puts a boxed 0 in p_data_out and puts the
        /// exception message in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError) {
            try {
                // The input is stored before the cast and the call, so even a failed or rejected
                // attempt replaces the data that InicializaServer will replay.
                g_data_in = p_data_in;
                // p_data_in must be an object[] or null. Anything else throws
                // InvalidCastException, which the last catch turns into a COMException carrying
                // only the message.
                object[] DataIN = (object[])p_data_in;
                object[] DataOUT;

                int ret = com.ProgramLogin(DataIN, out DataOUT, out p_txtError);
                p_data_out = DataOUT;

                return ret;

            } catch (System.ServiceModel.FaultException fault) {

                throw new COMException(fault.Message);

            } catch (System.ServiceModel.CommunicationException cex) {
                p_data_out = 0;
                p_txtError = cex.Message;
                return 0;
            } catch (System.TimeoutException tex) {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 0;
            } catch (Exception ex) {
                throw new COMException(ex.Message);
            }
        }
        /// <summary>
        /// A DBNull input is sent as {""}. The cast of any other value sits outside the try, so a
        /// non-array throws InvalidCastException unwrapped, and channel failures and timeouts are
        /// rethrown rather than retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT) {
            object[] DataIN;
            if (pDataIN is DBNull) {
                DataIN = new object[1];
                DataIN[0] = "";
            } else
                DataIN = (object[])pDataIN;

            try {
                object[] DataOUT;

                int ret = com.Generic(DataIN, out DataOUT);
                pDataOUT = DataOUT;
                return ret;

            } catch (System.ServiceModel.FaultException fault) {

                throw new COMException(fault.Message);

            } catch (System.ServiceModel.CommunicationException cex) {
                throw new COMException(cex.GetType().FullName + Message);
            } catch (System.TimeoutException tex) {
                throw new COMException(tex.GetType().FullName + Message);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #region Funciones para KSoAnalitico
        /// <summary>
        /// Returns the service's date and time. None of the methods from here through AsignaEmpresa
        /// retry, and each reports a channel failure or timeout as the type name, two spaces, then
        /// Message.
        /// </summary>
        public DateTime BuscarFechaServidor() {
            try {
                return com.BuscarFechaServidor();
            } catch (System.ServiceModel.FaultException fault) {
                throw new COMException(fault.Message);
            } catch (System.ServiceModel.CommunicationException cex) {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            } catch (System.TimeoutException tex) {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg) {
            try {
                com.ActualizarSalidas(pStCodProg);
            } catch (System.ServiceModel.FaultException fault) {
                throw new COMException(fault.Message);
            } catch (System.ServiceModel.CommunicationException cex) {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            } catch (System.TimeoutException tex) {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
        string pStCodUsua, out object pDataOUT) {
            try {
                // pArrPrograma must be an object[] or null. The result array reaches pDataOUT only
                // when the call succeeds, since every failure path throws.
                object[] DataIN = (object[])pArrPrograma;
                object[] myData;
                com.BuscarPathProgramaArreglo(DataIN, pStParams, pStTipUsua, pStCodUsua, out myData);
                pDataOUT = myData;
            } catch (System.ServiceModel.FaultException fault) {
                throw new COMException(fault.Message);
            } catch (System.ServiceModel.CommunicationException cex) {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            } catch (System.TimeoutException tex) {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion


        public int GenerarRMT(object pDataIN) {
            try {
                // The cast is inside the try here and in AsignaEmpresa, so a wrong input type
                // surfaces as a COMException whose text names InvalidCastException.
                object[] DataIN = (object[])pDataIN;
                return com.GenerarRMT(DataIN);
            } catch (System.ServiceModel.FaultException fault) {
                throw new COMException(fault.Message);
            } catch (System.ServiceModel.CommunicationException cex) {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            } catch (System.TimeoutException tex) {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN) {
            try {
                object[] DataIN = (object[])pDataIN;
                com.AsignaEmpresa(DataIN);
            } catch (System.ServiceModel.FaultException fault) {
                throw new COMException(fault.Message);
            } catch (System.ServiceModel.CommunicationException cex) {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            } catch (System.TimeoutException tex) {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            } catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        #region "Funciones para Pyprog"
        /// <summary>
        /// Permite ejecutar sentencias SQL con argumentos
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT,out string pStError)
        {
            try
            {
                // On a channel failure the catch below casts the input again and sends it once
                // more after InicializaServer. The out parameters are assigned only by whichever
                // call completes.
                object[] DataIN = (object[])pDataIN;
                object[] myDataOut;
                int ret = com.EjecutarSQL(DataIN, out myDataOut, out pStError);
                pDataOUT = myDataOut;
                return ret;
            }
            catch (System.ServiceModel.FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                // If the replayed login returns 1, the COMException thrown here reaches the caller
                // and the statements are not sent again.
                InicializaServer();
                object[] DataIN = (object[])pDataIN;
                object[] myDataOut;
                int ret = com.EjecutarSQL(DataIN, out myDataOut, out pStError);
                pDataOUT = myDataOut;
                return ret;
            }
            catch (System.TimeoutException tex)

            {
                // Not retried: the server may still complete the statements.
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        ///  Procesamiento de Información.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] DataIn = (object[])pDataIn;
                object[] DataOut;
                int ret = com.Procesar(DataIn, out DataOut, out pStError);
                pDataOut = DataOut;
                return ret;
            }
            catch (System.ServiceModel.FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                // A channel failure or timeout is returned rather than thrown, as in ProgramLogin:
                // the result is 0, pDataOut holds a boxed 0 and pStError holds the exception
                // message. The call is not repeated.
                pDataOut = 0;
                pStError = cex.Message;
                return 0;
            }
            catch (System.TimeoutException tex)
            {
                pDataOut = 0;
                pStError = tex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// REtorna el porcentaje de Avance en la Ejecución del Procesamiento
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut,out string pStError)
        {
            try
            {
                object[] DataIn = (object[])pDataIn;
                object[] myDataOut;
                int ret = com.Progreso(DataIn, out myDataOut, out pStError);
                pDataOut = myDataOut;
                return ret;
            }
            catch (System.ServiceModel.FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (System.ServiceModel.CommunicationException cex)
            {
                // Here both a channel failure and a timeout lead to one reconnect and a repeat
                // query, unlike in EjecutarSQL and Procesar.
                InicializaServer();
                object[] DataIn = (object[])pDataIn;
                object[] myDataOut;
                int ret = com.Progreso(DataIn, out myDataOut, out pStError);
                pDataOut = myDataOut;
                return ret;
            }
            catch (System.TimeoutException tex)

            {
                InicializaServer();
                object[] DataIn = (object[])pDataIn;
                object[] myDataOut;
                int ret = com.Progreso(DataIn, out myDataOut, out pStError);
                pDataOut = myDataOut;
                return ret;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// The else binds to the inner if, so a null com does nothing. A faulted channel is aborted
        /// because Close on a faulted WCF channel throws; any other state is closed normally, and
        /// com still refers to the channel afterwards.
        /// </summary>
        public void Dispose() {
            if (com != null)
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
        }

        #endregion
    }
}
