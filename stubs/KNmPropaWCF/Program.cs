// Sustituto del servidor de aplicaciones Kactus: el servicio WCF que maneja el servidor MIDAS
// ejecutable y su base de datos no se puede obtener aquí. Este programa atiende el contrato
// IKNmPropaWCF en net.tcp://localhost:<puerto>/IKNmPropaWCF para que KNmPropaBD, el ejemplo y
// las pruebas corran de verdad; guarda en memoria las filas de cada proveedor.
// Uso: mono KNmPropaWCF.exe <puerto>. Termina al final de su entrada o al matarlo.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Xml;
using KNmPropaBD.ServiceReference;

namespace KNmPropaWCF
{
    /// <summary>
    /// Servicio sustituto: una instancia por sesión, con el usuario y la empresa de la sesión
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KNmPropaWCF : IKNmPropaWCF
    {
        private static readonly Dictionary<string, List<object[]>> g_filas = new Dictionary<string, List<object[]>>();
        private static readonly Dictionary<string, object> g_params = new Dictionary<string, object>();
        private static int g_ultimoRMT;

        private string g_usuario;
        private string g_empresa;

        /// <summary>
        /// Método que registra la llamada y exige un usuario en la sesión
        /// </summary>
        private void Valida(string metodo, params object[] args)
        {
            Program.Traza(metodo, args);
            if (g_usuario == null)
                throw new FaultException("Sesión sin usuario: ingrese con ProgramLogin");
        }

        /// <summary>
        /// Método que devuelve las filas del proveedor; un proveedor desconocido es una falla
        /// </summary>
        private static List<object[]> Filas(string ProviderName)
        {
            List<object[]> filas;
            if (!g_filas.TryGetValue(ProviderName ?? "", out filas))
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            return filas;
        }

        /// <summary>
        /// Método que devuelve el primer dato como texto, vacío si no hay datos
        /// </summary>
        private static string Primero(object[] datos)
        {
            return datos == null || datos.Length == 0 ? "" : Convert.ToString(datos[0]);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Valida("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            lock (g_filas)
            {
                if (!g_filas.ContainsKey(ProviderName))
                    g_filas[ProviderName] = new List<object[]>();
                g_filas[ProviderName].AddRange(((object[])Delta).Cast<object[]>());
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Valida("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            lock (g_filas)
            {
                List<object[]> filas = Filas(ProviderName);
                object[] salida = (Count < 0 ? filas : filas.Take(Count)).ToArray<object>();
                RecsOut = salida.Length;
                return salida;
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Valida("AS_DataRequest", ProviderName, Data);
            lock (g_filas)
                return Filas(ProviderName).Where(f => Data.Contains(f[0])).ToArray<object>();
        }

        public object AS_GetProviderNames()
        {
            Valida("AS_GetProviderNames");
            lock (g_filas)
                return g_filas.Keys.ToArray<object>();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Valida("AS_GetParams", ProviderName);
            lock (g_filas)
            {
                object parametros;
                Filas(ProviderName);
                g_params.TryGetValue(ProviderName, out parametros);
                return parametros;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Valida("AS_RowRequest", ProviderName, Row, RequestType);
            object clave = ((object[])Row)[0];
            lock (g_filas)
                return Filas(ProviderName).FirstOrDefault(f => Equals(f[0], clave));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Valida("AS_Execute", ProviderName, CommandText, Params);
            lock (g_filas)
            {
                Filas(ProviderName);
                g_params[ProviderName] = Params;
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Program.Traza("ProgramLogin", (object)pDataIN);
            pDataOUT = null;
            pStError = "";
            if (Primero(pDataIN) == "")
            {
                pStError = "Usuario vacío: indique el código de usuario";
                return 1;
            }
            g_usuario = Primero(pDataIN);
            pDataOUT = new object[] { g_usuario, DateTime.Now };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Valida("Generic", (object)pDataIN);
            pDataOUT = new object[] { g_empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Program.Traza("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Valida("ActualizarSalidas", pStCodProg);
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Código de programa vacío");
            Console.WriteLine("Salidas de " + pStCodProg + " actualizadas por " + g_usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Valida("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(Path.Combine(Environment.CurrentDirectory, p + ".exe") + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Valida("GenerarRMT", (object)pDataIN);
            if (pDataIN == null || pDataIN.All(d => Convert.ToString(d) == ""))
                throw new FaultException("Datos vacíos: no se genera el traspaso RMT");
            return Interlocked.Increment(ref g_ultimoRMT);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Valida("AsignaEmpresa", (object)pDataIN);
            if (Primero(pDataIN) == "")
                throw new FaultException("Empresa vacía: indique la empresa de trabajo");
            g_empresa = Primero(pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Valida("EjecutarSQL", (object)pDataIN);
            pDataOUT = null;
            pStError = "";
            if (Primero(pDataIN) == "")
            {
                pStError = "Sentencia vacía: no hay nada que ejecutar";
                return 1;
            }
            pDataOUT = new object[] { g_empresa, Primero(pDataIN) };
            return 0;
        }
    }

    /// <summary>
    /// Serializador que conoce object[]: Mono no atiende [ServiceKnownType] en operaciones síncronas
    /// </summary>
    public class SerializadorArreglos : DataContractSerializerOperationBehavior
    {
        public SerializadorArreglos(OperationDescription operacion) : base(operacion)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, new List<Type>(knownTypes ?? Type.EmptyTypes) { typeof(object[]) });
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, new List<Type>(knownTypes ?? Type.EmptyTypes) { typeof(object[]) });
        }
    }

    /// <summary>
    /// Manejador que arma la falla SOAP 1.2 con código y RelatesTo, que Mono omite y el cliente .NET necesita
    /// </summary>
    public class ManejadorFallas : IErrorHandler, IServiceBehavior
    {
        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            MessageFault falla = MessageFault.CreateFault(new FaultCode("Sender"), new FaultReason(error.Message));
            fault = Message.CreateMessage(version, falla, "http://www.w3.org/2005/08/addressing/soap/fault");
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher canal in serviceHostBase.ChannelDispatchers)
                canal.ErrorHandlers.Add(this);
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }

    /// <summary>
    /// Programa que abre el servicio en el puerto dado y escribe una línea por llamada
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(typeof(KNmPropaWCF));
            ServiceEndpoint punto = host.AddServiceEndpoint(typeof(IKNmPropaWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + args[0] + "/IKNmPropaWCF");
            foreach (OperationDescription operacion in punto.Contract.Operations)
            {
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new SerializadorArreglos(operacion));
            }
            host.Description.Behaviors.Add(new ManejadorFallas());
            host.Open();
            Console.WriteLine("KNmPropaWCF escucha en " + punto.Address);
            while (Console.ReadLine() != null)
            {
            }
            host.Abort();
        }

        /// <summary>
        /// Método que escribe la llamada con sus argumentos
        /// </summary>
        public static void Traza(string metodo, params object[] args)
        {
            Console.WriteLine(metodo + "(" + string.Join(", ", args.Select(Texto)) + ")");
        }

        /// <summary>
        /// Método que da el texto de un valor, con los arreglos entre llaves
        /// </summary>
        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            if (arreglo != null)
                return "{" + string.Join(", ", arreglo.Select(Texto)) + "}";
            return valor == null ? "null" : Convert.ToString(valor);
        }
    }
}
