using System;
using System.Runtime.InteropServices;

namespace KNmPropaBD
{
    /// <summary>
    /// Servicio Web -  Compra de materia prima y Buenas Prácticas de Manofactura
    /// Interfaz donde se definen los métodos que utiliza el Servicio Web KNmPropaBD
    /// </summary>
    [ComVisibleAttribute(true), Guid("39D4A924-DB67-4BBE-B871-9843B86B47A6")]
    public interface IKNmPropa
    {
        /// <summary>
        /// Método que recibe los valores que necesita el servicio para establecer la conexión con el servicio WCF
        /// </summary>
        /// <param name="pStServidor">Nombre del servidor de aplicaciones</param>
        /// <param name="pStPuerto">Puerto del servidor de aplicaciones</param>
        void Set_Appserver(string pStServidor, string pStPuerto);

        /// <summary>
        /// Método que actualiza hora de acceso a la aplicación
        /// </summary>
        /// <param name="p_data_in">Array de datos</param>
        /// <param name="p_data_out">Array de datos</param>
        /// <param name="p_txtError">Texto de error</param>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Método que recibe los valores que necesita el servicio para generar un método traspaso
        /// </summary>
        /// <param name="pDataIN">Array de datos</param>
        /// <param name="pDataOUT">Array de datos</param>
        int Generic(object pDataIN, out object pDataOUT);

        /// <summary>
        /// Método que devuele la fecha del servidor
        /// </summary>
        DateTime BuscarFechaServidor();

        /// <summary>
        /// Método que actualiza cambios provenientes de impresión de informes
        /// </summary>
        /// <param name="pStCodProg">Código de programa</param> 
        void ActualizarSalidas(string pStCodProg);

        /// <summary>
        /// Método que devuelve el path de la aplicación
        /// </summary>
        /// <param name="pArrPrograma">Código de programa</param>        
        /// <param name="pStParams">Cadena de parámetros</param>
        /// <param name="pStTipUsua">Tipo de usuario</param>
        /// <param name="pStCodUsua">Código de usuario</param>
        /// <param name="pDataOUT">Array de datos de salida</param>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        /// <summary>
        /// Método que invoca al método web service que realiza la conexión del servidor WCF con el servidor Ejecutable con la intención de que éste genere un método traspaso de aceptación de conformide de compra de materia prima
        /// </summary>
        /// <param name="pDataIN">Arreglos con los datos</param> 
        int GenerarRMT(object pDataIN);

        /// <summary>
        /// Método que recibe los valores que necesita el servicio para establecer la empresa de trabajo
        /// </summary>
        /// <param name="pDataIN">Array de datos</param>
        void AsignaEmpresa(object pDataIN);

        /// <summary>
        /// Método que recibe los valores que necesita el servicio para ejecutar un query de actulización
        /// </summary>
        /// <param name="pDataIN">Array de datos</param>
        ///  <param name="pDataOUT">Array de datos</param>
        /// <param name="pStError">Texto de error</param>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
