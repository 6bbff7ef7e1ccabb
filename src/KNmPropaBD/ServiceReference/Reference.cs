namespace KNmPropaBD.ServiceReference {
    
    
    /// <summary>
    /// Servicio Web -  Compra de materia prima y Buenas Prácticas de Manofactura
    /// Define los métodos que utiliza el Servicio Web KNmPropaBD
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmPropaWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmPropaWCF {
        
        /// <summary>
        /// Método que recibe los datos de actualización
        /// </summary>
        /// <param name="ProviderName">Nombre de proveedor</param>
        /// <param name="Delta">Parámetros</param>
        /// <param name="MaxErrors">Parámetros</param>
        /// <param name="ErrorCount">Parámetros</param>
        /// <param name="OwnerData">Parámetros</param>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmPropaWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        /// <summary>
        /// Método que devuelve un resultado de acuerdo a los datos recibidos
        /// </summary>
        /// <param name="ProviderName">Nombre de proveedor</param>
        /// <param name="Count">Parámetros</param>
        /// <param name="RecsOut">Parámetros</param>
        /// <param name="Options">Parámetros</param>
        /// <param name="CommandText">Parámetros</param>
        /// <param name="Params">Parámetros</param>
        /// <param name="OwnerData">Dueño de datos</param>
        /// <returns>Devuelve el resultado del método</returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmPropaWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        /// <summary>
        /// Método que devuele resultados en base a los datos recibidos
        /// </summary>
        /// <param name="ProviderName">Nombre de proveedor</param>
        /// <param name="Data">Dato</param>
        /// <returns>Devuelve el resultado del método</returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmPropaWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        /// <summary>
        /// Método que devuelve resultado de proveedores
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmPropaWCF/AS_GetProviderNamesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetProviderNames();
        
        /// <summary>
        /// Método que devuelve los parámetros del proveedor
        /// </summary>
        /// <param name="ProviderName">Nombre de proveedor</param>
        /// <param name="OwnerData">Dueño de datos</param>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/AS_GetParams", ReplyAction="http://kactus/IKNmPropaWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        /// <summary>
        /// Método que devuelve resultado de fila
        /// </summary>
        /// <param name="ProviderName">Nombre de proveedor</param>
        /// <param name="Row">Fila</param>
        /// <param name="RequestType">Tipo de requerimiento</param>
        /// <param name="OwnerData">Dueño de datos</param>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmPropaWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        /// <summary>
        /// Método que realiza la ejecución de acuerdo a los datos recibidos
        /// </summary>
        /// <param name="ProviderName">Nombre de proveedor</param>
        /// <param name="CommandText">Texto de comando</param>
        /// <param name="Params">Parámetros</param>
        /// <param name="OwnerData">Dueño de datos</param>       
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/AS_Execute", ReplyAction="http://kactus/IKNmPropaWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        /// <summary>
        /// Método que actualiza hora de acceso a la aplicación
        /// </summary>
        /// <param name="pDataIN">Array de datos de entrada</param>
        /// <param name="pDataOUT">Array de datos de salida</param>
        /// <param name="pStError">Texto de error</param>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/ProgramLogin", ReplyAction="http://kactus/IKNmPropaWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        /// <summary>
        /// Método que recibe los valores que necesita el servicio para generar un método traspaso
        /// </summary>
        /// <param name="pDataIN">Array de datos de entrada</param>
        /// <param name="pDataOUT">Array de datos de salida</param>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/Generic", ReplyAction="http://kactus/IKNmPropaWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <summary>
        /// Método que devuele la fecha del servidor
        /// </summary>
        /// <returns>Fecha del servidor</returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmPropaWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        /// <summary>
        /// Método que actualiza cambios provenientes de impresión de informes
        /// </summary>
        /// <param name="pStCodProg">Código de programa</param>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmPropaWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        /// <summary>
        /// Método que devuelve el path de la aplicación
        /// </summary>
        /// <param name="pArrPrograma">Array de programas</param>
        /// <param name="pStParams">Cadena de parámetros</param>
        /// <param name="pStTipUsua">Tipo de usuario</param>
        /// <param name="pStCodUsua">Código de usuario</param>
        /// <param name="pDataOUT">Array de datos de salida</param>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmPropaWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        /// <summary>
        /// Método que invoca al método web service que realiza la conexión del servidor 
        /// WCF con el servidor Ejecutable con la intención de que éste genere un método 
        /// traspaso de aceptación de conformide de compra de materia prima
        /// </summary>
        /// <param name="pDataIN">Array de datos de entrada</param>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/GenerarRMT", ReplyAction="http://kactus/IKNmPropaWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        /// <summary>
        /// Método que recibe los valores que necesita el servicio para establecer la empresa de trabajo
        /// </summary>
        /// <param name="pDataIN">Array de datos de entrada</param> 
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmPropaWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        /// <summary>
        /// Método que recibe los valores que necesita el servicio para ejecutar un query de actulización
        /// </summary>
        /// <param name="pDataIN">Array de datos de entrada</param> 
        /// <param name="pDataOUT">Array de datos de salida</param> 
        /// <param name="pStError">Texto de error</param>
        /// <returns>Devuelve el resultado del metodo</returns>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPropaWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmPropaWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
