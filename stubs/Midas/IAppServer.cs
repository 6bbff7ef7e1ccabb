// Sustituto de la interfaz IAppServer de la biblioteca de tipos MIDAS de Borland (midas.dll),
// que no se puede obtener aquí. Declara solo los siete miembros AS_ tal como los implementa
// KNmPropaBD.KNmPropa, para que la biblioteca compile y se pruebe.

namespace Midas
{
    /// <summary>
    /// Interfaz del servidor de aplicaciones MIDAS por la que llama el cliente Win32
    /// </summary>
    public interface IAppServer
    {
        /// <summary>
        /// Método que aplica los cambios del proveedor
        /// </summary>
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        /// <summary>
        /// Método que devuelve los registros del proveedor
        /// </summary>
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);

        /// <summary>
        /// Método que devuelve datos del proveedor de acuerdo a los datos recibidos
        /// </summary>
        object AS_DataRequest(string ProviderName, object Data);

        /// <summary>
        /// Método que devuelve los nombres de los proveedores
        /// </summary>
        object AS_GetProviderNames();

        /// <summary>
        /// Método que devuelve los parámetros del proveedor
        /// </summary>
        object AS_GetParams(string ProviderName, ref object OwnerData);

        /// <summary>
        /// Método que devuelve una fila del proveedor
        /// </summary>
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        /// <summary>
        /// Método que ejecuta un comando en el proveedor
        /// </summary>
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    }
}
