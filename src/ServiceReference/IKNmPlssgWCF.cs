namespace KNmPlssgBD.ServiceReference {

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmPlssgWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
public interface IKNmPlssgWCF
{
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPlssgWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmPlssgWCF/AS_ApplyUpdatesResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPlssgWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmPlssgWCF/AS_GetRecordsResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPlssgWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmPlssgWCF/AS_DataRequestResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    object AS_DataRequest(string ProviderName, object[] Data);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPlssgWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmPlssgWCF/AS_GetProviderNamesResponse")]
    object AS_GetProviderNames();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPlssgWCF/AS_GetParams", ReplyAction="http://kactus/IKNmPlssgWCF/AS_GetParamsResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    object AS_GetParams(string ProviderName, ref object OwnerData);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPlssgWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmPlssgWCF/AS_RowRequestResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPlssgWCF/AS_Execute", ReplyAction="http://kactus/IKNmPlssgWCF/AS_ExecuteResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

    [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmPlssgWCF/ProgramLogin", ReplyAction = "http://kactus/IKNmPlssgWCF/ProgramLoginResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

    [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmPlssgWCF/Generic", ReplyAction = "http://kactus/IKNmPlssgWCF/GenericResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    int Generic(object[] pDataIN, out object[] pDataOUT);

    [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmPlssgWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmPlssgWCF/BuscarFechaServidorResponse")]
    System.DateTime BuscarFechaServidor();

    [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmPlssgWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmPlssgWCF/ActualizarSalidasResponse")]
    void ActualizarSalidas(string pStCodProg);

    [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmPlssgWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmPlssgWCF/BuscarPathProgramaArregloResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPlssgWCF/GenerarRMT", ReplyAction="http://kactus/IKNmPlssgWCF/GenerarRMTResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    int GenerarRMT(object[] pDataIN);

    [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmPlssgWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmPlssgWCF/AsignaEmpresaResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    void AsignaEmpresa(object[] pDataIN);

    [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmPlssgWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmPlssgWCF/EjecutarSQLResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
    int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
}
}
