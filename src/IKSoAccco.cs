/*
 * Declares the contract that COM clients call: login, generic and program-specific operations.
 * Every array crosses this boundary as a loosely typed object, and the implementing class converts
 * it to the object[] the service expects.
 */
namespace KSoAcccoBD {
    using System.Runtime.InteropServices;
    using System;

    /// <summary>
    /// The fixed GUID is the interface identity registered with COM, so changing it breaks clients
    /// that were bound to the old identity.
    /// </summary>
    [ComVisible(true), Guid("A8314C4C-613A-41FD-9645-676B7C221B71")]
    public interface IKSoAccco {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        #region Funciones para KSoAnalitico
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
            string pStCodUsua, out object pDataOUT);
        #endregion
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);


        #region Funciones para pyprog
        int EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
        #endregion
    }
}
