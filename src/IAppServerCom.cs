/*
 * Declares the COM-visible interface, with a fixed interface GUID, that KNmPlssg implements for
 * COM clients: endpoint setup, program login, and calls that pass variant arrays in and receive
 * results through return values or out parameters.
 */
namespace KNmPlssgBD
{
    using System;
    using System.Runtime.InteropServices;

[Guid("196EAE75-9792-4D96-81BD-ADCD7A2680E3")]
[ComVisible(true)]
public interface IAppServerCom
{
	void Set_Appserver(string host, string port);
	int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
	int Generic(Object pDataIN, out Object pDataOUT) ;
	DateTime BuscarFechaServidor();
	void ActualizarSalidas(String pStCodProg);
	void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, string pStCodUsua, out Object pDataOUT);
	int GenerarRMT(Object pDataIN);
	void AsignaEmpresa(Object pDataIN);
    int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
}

}
