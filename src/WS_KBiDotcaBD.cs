using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using KactusDiscovery;


namespace KBiDotcaBD
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("FCF40E94-E369-4DF3-B5F7-243833DEB699")]
	[ProgId("KBiDotcaBD.KBiDotca")]
	public class KBiDotca : IKBiDotca, IAppServer, IDisposable
	{
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			object objeto;

			try
			{
				objeto = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (objeto == null) return (DBNull.Value);
				else return (objeto);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
                InicializaServer();
                objeto = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objeto == null) return (DBNull.Value);
                else return (objeto);
			}
			catch (System.TimeoutException e)
			{
                InicializaServer();
                objeto = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objeto == null) return (DBNull.Value);
                else return (objeto);
            }
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
		{
			object objeto;

			if (CommandText == null) CommandText = "";
			if (Params is DBNull) Params = "";
			object[] args;
			if (Params is object[] && !(Params is DBNull)) args = (object[])Params;
			else
			{
				args = new object[1];
				args[0] = Params;
			}
			try
			{
				objeto = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref args, ref OwnerData);
				Params = "";
				return (objeto);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
                InicializaServer();
                objeto = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref args, ref OwnerData);
                Params = "";
                return (objeto);
            }
			catch (System.TimeoutException e)
			{
                InicializaServer();
                objeto = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref args, ref OwnerData);
                Params = "";
                return (objeto);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}
		
		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] args = null;
			try
			{
				if (!(Data is DBNull)) args = (object[])Data;
				else
				{
					args = new object[1];
					args[0] = "";
				}
				return (com.AS_DataRequest(ProviderName, args));
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
                InicializaServer();
                return (com.AS_DataRequest(ProviderName, args));
                
			}
			catch (System.TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}
		
		public object AS_GetProviderNames()
		{
			try
			{
				return (com.AS_GetProviderNames());
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
                InicializaServer();
                return (com.AS_GetProviderNames());
			}
			catch (System.TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}
		
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				return (com.AS_GetParams(ProviderName, ref OwnerData));
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
                InicializaServer();
                return (com.AS_GetParams(ProviderName, ref OwnerData));
			}
			catch (System.TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}
		
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return (com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData));
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
                InicializaServer();
                return (com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData));
			}
			catch (System.TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}
		
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
                 throw new COMException(e.Message);
			}
			catch (System.TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + Message);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
        }

		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
	        try
			{
	            g_data_in = p_data_in;
				object[] pDataOUT;
				int retorno = com.ProgramLogin((object[])p_data_in, out pDataOUT, out p_txtError);
				p_data_out = pDataOUT;
				return (retorno);
			}
			catch (System.ServiceModel.FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
			}
			catch (System.TimeoutException e)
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
            object[] args;
            try
            {
                if (pDataIN is DBNull)
                {
                    args = new object[1];
                    args[0] = "";
                }
                else args = (object[])pDataIN;
                object[] pDataOut;
                int retorno = com.Generic(args, out pDataOut);
                pDataOUT = pDataOut;
                return (retorno);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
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
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
                                              string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataOut;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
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
                return (com.GenerarRMT((object[])pDataIN));
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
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
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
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
                int retorno = com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return (retorno);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                object[] pDataOut;
                int retorno = com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return (retorno);
            }
            catch (System.TimeoutException e)
            {
                InicializaServer();
                object[] pDataOut;
                int retorno = com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return (retorno);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        public KBiDotca()
        {
        }

        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente" ;
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if(ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            ServiceWrapper<KBiDotcaBD.ServiceReference.IKBiDotcaWCF> service = new ServiceWrapper<KBiDotcaBD.ServiceReference.IKBiDotcaWCF>(valueA, valueB);
            if (!(com == null)) ((IClientChannel)com).Abort();
            com = service.Channel;
        }
        
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        
        public void Dispose()
        {
            if (!(com == null))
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
		
	private ServiceReference.IKBiDotcaWCF com;
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_valueA;
        private string g_valueB;

    }
    
    [Guid("42802628-5CC6-4E62-ADFE-CE48E402AD60")]
    [ComVisible(true)]
    public interface IKBiDotca 
    {
        void Set_Appserver(string valueA, string valueB);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
                                      out object pDataOUT);
        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}

namespace KBiDotcaBD.ServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKBiDotcaWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKBiDotcaWCF {
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDotcaWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKBiDotcaWCF/AS_ApplyUpdatesResponse")]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDotcaWCF/AS_GetRecords", ReplyAction="http://kactus/IKBiDotcaWCF/AS_GetRecordsResponse")]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDotcaWCF/AS_DataRequest", ReplyAction="http://kactus/IKBiDotcaWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDotcaWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKBiDotcaWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDotcaWCF/AS_GetParams", ReplyAction="http://kactus/IKBiDotcaWCF/AS_GetParamsResponse")]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDotcaWCF/AS_RowRequest", ReplyAction="http://kactus/IKBiDotcaWCF/AS_RowRequestResponse")]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDotcaWCF/AS_Execute", ReplyAction="http://kactus/IKBiDotcaWCF/AS_ExecuteResponse")]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDotcaWCF/ProgramLogin", ReplyAction="http://kactus/IKBiDotcaWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBiDotcaWCF/Generic", ReplyAction="http://kactus/IKBiDotcaWCF/GenericResponse")]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKBiDotcaWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKBiDotcaWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKBiDotcaWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKBiDotcaWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKBiDotcaWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKBiDotcaWCF/BuscarPathProgramaArregloResponse")]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
                                      out object[] pDataOUT);

        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKBiDotcaWCF/GenerarRMT", ReplyAction = "http://kactus/IKBiDotcaWCF/GenerarRMTResponse")]
        int GenerarRMT(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKBiDotcaWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKBiDotcaWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKBiDotcaWCF/EjecutarSQL", ReplyAction = "http://kactus/IKBiDotcaWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
