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
        /// Canal hacia el servicio, en net.tcp://servidor:puerto/nombre del contrato
        /// </summary>
        public T Channel { get; private set; }

        /// <summary>
        /// Método que crea el canal net.tcp hacia el servidor de aplicaciones
        /// </summary>
        /// <param name="servidor">Nombre del servidor de aplicaciones</param>
        /// <param name="puerto">Puerto del servidor de aplicaciones</param>
        public ServiceWrapper(string servidor, string puerto)
        {
            // The path is the contract's type name (IKNmPropaWCF), so the host must publish its
            // endpoint under that same name. SecurityMode.None must match the server binding.
            EndpointAddress address = new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name);
            // CreateChannel does not connect; the connection opens on the first call.
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
