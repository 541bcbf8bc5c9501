namespace KSoAcccoBD.ServiceReference {
    using System;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    [ServiceContractAttribute(ConfigurationName = "ServiceReference.IKSoAcccoWCF", Namespace = "http://kactus", SessionMode = System.ServiceModel.SessionMode.Required)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IKSoAcccoWCF {

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKSoAcccoWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
            out int ErrorCount, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/AS_GetRecords", ReplyAction = "http://kactus/IKSoAcccoWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
            string CommandText, ref object[] Params, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/AS_DataRequest", ReplyAction = "http://kactus/IKSoAcccoWCF/AS_DataRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKSoAcccoWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/AS_GetParams", ReplyAction = "http://kactus/IKSoAcccoWCF/AS_GetParamsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/AS_RowRequest", ReplyAction = "http://kactus/IKSoAcccoWCF/AS_RowRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType,
            ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/AS_Execute", ReplyAction = "http://kactus/IKSoAcccoWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params,
            ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/ProgramLogin", ReplyAction = "http://kactus/IKSoAcccoWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/Generic", ReplyAction = "http://kactus/IKSoAcccoWCF/GenericResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        #region Funciones para KSoAnalitico

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKSoAcccoWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKSoAcccoWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKSoAcccoWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua,
        string pStCodUsua, out object[] pDataOUT);

        #endregion

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/GenerarRMT", ReplyAction = "http://kactus/IKSoAcccoWCF/GenerarRMTResponse")]
        [ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKSoAcccoWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        #region "Funciones para Pyprog"
        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/EjecutarSQL", ReplyAction = "http://kactus/IKSoAcccoWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/Procesar", ReplyAction = "http://kactus/IKSoAcccoWCF/ProcesarResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);

        [OperationContract(Action = "http://kactus/IKSoAcccoWCF/Progreso", ReplyAction = "http://kactus/IKSoAcccoWCF/ProgresoResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);

        #endregion

    }
}
