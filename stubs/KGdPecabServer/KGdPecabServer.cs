// Stand-in for the remote application server that KGdPecab talks to, which can't be had here.
// It serves ServiceReference.IKGdPecabWCF on net.tcp://localhost:PORT/KGdPecabWCF, one instance per
// session, and keeps its providers in memory; no database, no config file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KGdPecabBD.ServiceReference;

namespace KGdPecabServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KGdPecabServicio : IKGdPecabWCF
    {
        class Proveedor
        {
            public List<byte> Datos = new List<byte>();
            public object Params;
        }

        static readonly Dictionary<string, Proveedor> proveedores = new Dictionary<string, Proveedor>();
        public static readonly List<string> Salidas = new List<string>();
        public static readonly Dictionary<string, string> EmpresaPorSesion = new Dictionary<string, string>();

        bool logueado;

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KGdPecabServicio));
            host.AddServiceEndpoint(typeof(IKGdPecabWCF), new NetTcpBinding(SecurityMode.None),
                                    "net.tcp://localhost:" + puerto + "/KGdPecabWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]));
            Console.WriteLine("KGdPecabServer escuchando en " + host.Description.Endpoints[0].Address);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        void Sesion()
        {
            if (!logueado)
                throw new FaultException("Debe ingresar al programa (ProgramLogin) antes de esta operacion");
        }

        Proveedor Buscar(string nombre, bool crear)
        {
            Sesion();
            Proveedor p;
            if (!proveedores.TryGetValue(nombre, out p))
            {
                if (!crear) throw new FaultException("Proveedor desconocido: " + nombre);
                proveedores[nombre] = p = new Proveedor();
            }
            return p;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (proveedores) Buscar(ProviderName, true).Datos.AddRange((byte[])Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (proveedores)
            {
                Proveedor p = Buscar(ProviderName, false);
                p.Params = Params;
                byte[] datos = (Count == -1 ? p.Datos : p.Datos.Take(Count)).ToArray();
                RecsOut = datos.Length;
                return datos;
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Sesion();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Sesion();
            lock (proveedores) return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (proveedores)
            {
                object parametros = Buscar(ProviderName, false).Params;
                return parametros is object[] ? string.Join(",", (object[])parametros) : Convert.ToString(parametros);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Sesion();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (proveedores) Buscar(ProviderName, true).Params = Params;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuario = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { usuario };
            pStError = "";
            if (usuario == "")
            {
                pStError = "Se requiere un usuario";
                return 1;
            }
            logueado = true;
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Sesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Sesion();
            lock (Salidas) Salidas.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pArrPrograma.Select(programa => (object)("programas/" + programa + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            lock (EmpresaPorSesion) EmpresaPorSesion[OperationContext.Current.SessionId] = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion();
            pDataOUT = pDataIN;
            pStError = "";
            if (Convert.ToString(pDataIN[0]) == "")
            {
                pStError = "Falta el texto SQL";
                return 1;
            }
            return 0;
        }
    }
}
