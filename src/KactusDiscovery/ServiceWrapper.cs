using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Envoltorio que abre el canal de sesión con el servidor de aplicaciones WCF
    /// </summary>
    /// <typeparam name="T">Contrato del servicio WCF</typeparam>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Canal hacia el servicio, en net.tcp://valueA:valueB/nombre del contrato
        /// </summary>
        public T Channel { get; private set; }

        /// <summary>
        /// Método que crea el canal net.tcp hacia el servidor de aplicaciones
        /// </summary>
        /// <param name="valueA">Nombre del servidor de aplicaciones</param>
        /// <param name="valueB">Puerto del servidor de aplicaciones</param>
        public ServiceWrapper(string valueA, string valueB)
        {
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
