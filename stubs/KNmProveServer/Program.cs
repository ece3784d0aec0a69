// Stand-in for the back end's application server: it serves IKNmProveWCF over net.tcp and
// answers from what each call hands it, so that KNmProve can run without the real back end.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmProveBD.ServiceReference;

namespace KNmProveServer
{
    public static class Program
    {
        /// <summary>
        /// Opens the stand-in on net.tcp://127.0.0.1:{puerto}/IKNmProveWCF.
        /// </summary>
        public static ServiceHost AbrirHost(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KNmProveWCF));
            host.AddServiceEndpoint(typeof(IKNmProveWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://127.0.0.1:" + puerto + "/IKNmProveWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            ServiceHost host = AbrirHost(args.Length > 0 ? int.Parse(args[0]) : 8731);
            Console.WriteLine(host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// One instance per client session: it keeps the session's user, company and program. The
    /// provider table is shared by the whole server.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmProveWCF : IKNmProveWCF
    {
        static readonly ConcurrentDictionary<string, object> Proveedores = new ConcurrentDictionary<string, object>();
        string usuario;
        string empresa;
        string programa;

        /// <summary>
        /// Every call but ProgramLogin needs a login that succeeded in this session.
        /// </summary>
        void ValidarSesion()
        {
            if (usuario == null)
                throw new FaultException("Sesión no iniciada");
        }

        object BuscarProveedor(string ProviderName)
        {
            object valor;
            Proveedores.TryGetValue(ProviderName, out valor);
            return valor;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = new object[0];
                pStError = "Usuario requerido";
                return 1;
            }
            usuario = (string)pDataIN[0];
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            empresa = pDataIN[0] as string;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            programa = pStCodProg;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = new object[] { usuario, empresa, programa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarSesion();
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            return pDataIN.Length;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public DateTime BuscarFechaServidor()
        {
            ValidarSesion();
            return DateTime.Now;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarSesion();
            Proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidarSesion();
            Proveedores[ProviderName] = CommandText;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidarSesion();
            RecsOut = Params.Length;
            return BuscarProveedor(ProviderName);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidarSesion();
            return BuscarProveedor(ProviderName);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidarSesion();
            return Data.Length;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidarSesion();
            return Row;
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            return string.Join(";", Proveedores.Keys);
        }
    }
}
