// Stand-in for the application server's service: no database and no processing; every answer is
// made from what the call received, and every call writes one console line.
namespace AppServer {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using KSoAcccoBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KSoAcccoService : IKSoAcccoWCF {
        static readonly List<string> providers = new List<string>();

        /// <summary>
        /// Writes the operation's name and the values it received, separated by |, with the items
        /// of an array joined by , and returns that line.
        /// </summary>
        static string Log(string operation, params object[] values) {
            string line = string.Join("|", new object[] { operation }.Concat(
                values.Select(v => v is object[] items ? string.Join(",", items) : v)));
            Console.WriteLine(line);
            return line;
        }

        /// <summary>
        /// Refuses a call without a provider and remembers the provider of any other.
        /// </summary>
        static void Provider(string ProviderName) {
            if (string.IsNullOrEmpty(ProviderName))
                throw new FaultException("Proveedor no encontrado");
            lock (providers)
                if (!providers.Contains(ProviderName)) providers.Add(ProviderName);
        }

        static int Count(object[] items) => items == null ? 0 : items.Length;

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
            out int ErrorCount, ref object OwnerData) {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Provider(ProviderName);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
            string CommandText, ref object[] Params, ref object OwnerData) {
            string line = Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Provider(ProviderName);
            RecsOut = Count;
            return line;
        }

        public object AS_DataRequest(string ProviderName, object[] Data) {
            string line = Log("AS_DataRequest", ProviderName, Data);
            Provider(ProviderName);
            return line;
        }

        public object AS_GetProviderNames() {
            Log("AS_GetProviderNames");
            lock (providers)
                return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            string line = Log("AS_GetParams", ProviderName, OwnerData);
            Provider(ProviderName);
            return line;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType,
            ref object OwnerData) {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Provider(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params,
            ref object OwnerData) {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Provider(ProviderName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            Log("ProgramLogin", pDataIN);
            if (Count(pDataIN) < 2 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0]))
                || string.IsNullOrEmpty(Convert.ToString(pDataIN[1]))) {
                pDataOUT = new object[0];
                pStError = "Usuario o clave no valida";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT) {
            Log("Generic", pDataIN);
            pDataOUT = pDataIN;
            return Count(pDataIN);
        }

        public DateTime BuscarFechaServidor() {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg) {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua,
            string pStCodUsua, out object[] pDataOUT) {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN) {
            Log("GenerarRMT", pDataIN);
            return Count(pDataIN);
        }

        public void AsignaEmpresa(object[] pDataIN) {
            Log("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            return Echo("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError) {
            return Echo("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError) {
            return Echo("Progreso", pDataIn, out pDataOut, out pStError);
        }

        static int Echo(string operation, object[] pDataIN, out object[] pDataOUT, out string pStError) {
            Log(operation, pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return Count(pDataIN);
        }
    }
}
