// Stand-in for the application server, the host program that serves IKNmNcmcoWCF: it keeps
// provider records in memory and answers from what it is sent, so that KNmNcmco runs end to end.
// Usage: mono AppServer.exe <port>
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmNcmcoBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = Open(int.Parse(args[0]));
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        /// <summary>Opens the service on net.tcp://localhost:port/IKNmNcmcoWCF.</summary>
        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(AppService));
            host.AddServiceEndpoint(typeof(IKNmNcmcoWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/IKNmNcmcoWCF");
            host.Description.Behaviors.Find<ServiceBehaviorAttribute>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class AppService : IKNmNcmcoWCF
    {
        static readonly Dictionary<string, List<string>> records = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, object> parametros = new Dictionary<string, object>();
        bool logged;

        static string Text(object value)
        {
            var items = value as object[];
            return items == null ? Convert.ToString(value) : string.Join(",", items);
        }

        void Call(string operation, params object[] received)
        {
            Console.WriteLine(operation + ": " + string.Join(" ", received.Select(Text)).Replace("\n", "|"));
            if (!logged)
                throw new FaultException("Debe ingresar antes de llamar a " + operation);
        }

        static List<string> Provider(string name)
        {
            lock (records)
            {
                if (!records.ContainsKey(name))
                    throw new FaultException("El proveedor " + name + " no existe");
                return records[name];
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin: " + pDataIN[0]);
            logged = !string.IsNullOrEmpty(Text(pDataIN[0])) && !string.IsNullOrEmpty(Text(pDataIN[1]));
            pDataOUT = logged ? new object[] { pDataIN[0] } : new object[0];
            pStError = logged ? "" : "Usuario o clave vacios";
            return logged ? 0 : 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            lock (records)
            {
                if (!records.ContainsKey(ProviderName))
                    records[ProviderName] = new List<string>();
                records[ProviderName].AddRange(Text(Delta).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            var list = Provider(ProviderName);
            lock (records)
            {
                var taken = Count == -1 ? list.ToArray() : list.Take(Count).ToArray();
                RecsOut = taken.Length;
                return string.Join("\n", taken);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            Provider(ProviderName);
            return Text(Data);
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            lock (records)
                return string.Join(",", records.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName);
            Provider(ProviderName);
            lock (records)
                return parametros.ContainsKey(ProviderName) ? parametros[ProviderName] : null;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType);
            var list = Provider(ProviderName);
            lock (records)
                return list[Convert.ToInt32(Row)];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params);
            Provider(ProviderName);
            lock (records)
                parametros[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", pDataIN);
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
