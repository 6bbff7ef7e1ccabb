// Ejemplo que hace la parte del cliente Win32 COM: crea KNmPropa, lo conecta al servidor de
// aplicaciones, ingresa, asigna la empresa y corre una vez cada tarea, escribiendo sus respuestas.
// Uso: KNmPropaEjemplo <servidor> <puerto> <usuario> <empresa>

using System;
using System.Linq;
using System.Runtime.InteropServices;
using KNmPropaBD;

namespace KNmPropaEjemplo
{
    public static class Program
    {
        /// <summary>
        /// Takes the server, port, user and company from args[0] to args[3]. Returns 1 when
        /// ProgramLogin answers 1 or a COMException leaves the try block, and 0 once every call has
        /// printed its result.
        /// </summary>
        public static int Main(string[] args)
        {
            // The using block disposes propa on every exit, including both early returns of 1.
            using (KNmPropa propa = new KNmPropa())
            {
                object datos;
                string error;
                // The server address is set before the first call that goes to the server.
                propa.Set_Appserver(args[0], args[1]);
                // The user goes as the first element of an object array; an answer of 1 means the
                // login was refused, with the reason left in error.
                if (propa.ProgramLogin(new object[] { args[2] }, out datos, out error) == 1)
                {
                    Console.WriteLine("ProgramLogin rechazado: " + error);
                    return 1;
                }
                Console.WriteLine("ProgramLogin: " + Texto(datos));
                try
                {
                    // The company is assigned once, right after login, and before every call that
                    // works with company data.
                    propa.AsignaEmpresa(new object[] { args[3] });
                    Console.WriteLine("AsignaEmpresa: " + args[3]);
                    Console.WriteLine("BuscarFechaServidor: " + propa.BuscarFechaServidor());
                    propa.ActualizarSalidas("KNmPropa");
                    Console.WriteLine("ActualizarSalidas: KNmPropa");
                    // datos is reused as the output array, replacing the login answer already
                    // printed above.
                    propa.BuscarPathProgramaArreglo(new object[] { "KNmPropa", "KNmRecep" }, "/empresa=" + args[3], "A", args[2], out datos);
                    Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(datos));
                    Console.WriteLine("GenerarRMT: " + propa.GenerarRMT(new object[] { "MP-001", 250 }));
                    Console.WriteLine("Generic: " + propa.Generic(new object[] { "lote", 12 }, out datos) + " " + Texto(datos));
                    // Prints the return code of EjecutarSQL and then its output array.
                    Console.WriteLine("EjecutarSQL: " + propa.EjecutarSQL(new object[] { "UPDATE proveedores SET activo = 1" }, out datos, out error) + " " + Texto(datos));

                    int cuenta;
                    // parametros and dueño are declared as object because AS_Execute and
                    // AS_GetRecords take them by ref.
                    object parametros = new object[] { "activo", 1 };
                    object dueño = null;
                    // Each row is its own object array inside the outer array, here a key followed
                    // by a name.
                    object filas = new object[] { new object[] { 1, "Harinas del Sur" }, new object[] { 2, "Azúcar Andina" } };
                    // MaxErrors is -1; cuenta receives the error count.
                    Console.WriteLine("AS_ApplyUpdates: " + Texto(propa.AS_ApplyUpdates("dspProveedores", filas, -1, out cuenta, ref dueño)) + ", errores " + cuenta);
                    propa.AS_Execute("dspProveedores", "UPDATE proveedores SET activo = :activo", ref parametros, ref dueño);
                    Console.WriteLine("AS_Execute: dspProveedores");
                    // parametros is reset to DBNull.Value because AS_GetRecords takes it by ref
                    // and may hand back a different value.
                    parametros = DBNull.Value;
                    // A Count of -1 asks for the records with no limit, and cuenta is reused for
                    // the number of rows returned.
                    Console.WriteLine("AS_GetRecords: " + Texto(propa.AS_GetRecords("dspProveedores", -1, out cuenta, 0, "", ref parametros, ref dueño)) + ", " + cuenta + " filas");
                    Console.WriteLine("AS_GetProviderNames: " + Texto(propa.AS_GetProviderNames()));
                    Console.WriteLine("AS_GetParams: " + Texto(propa.AS_GetParams("dspProveedores", ref dueño)));
                    // The row to fetch is given as an array whose first element is the key, here
                    // 2.
                    Console.WriteLine("AS_RowRequest: " + Texto(propa.AS_RowRequest("dspProveedores", new object[] { 2 }, 0, ref dueño)));
                    Console.WriteLine("AS_DataRequest: " + Texto(propa.AS_DataRequest("dspProveedores", new object[] { 1 })));
                }
                catch (COMException e)
                {
                    Console.WriteLine("Error del servidor: " + e.Message);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Método que da el texto de un valor, con los arreglos entre llaves
        /// </summary>
        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            // Nested arrays are written recursively, so { 1, { "a", null } } gives "{1, {a, }}",
            // since Convert.ToString of a null object is an empty string.
            return arreglo == null ? Convert.ToString(valor) : "{" + string.Join(", ", arreglo.Select(Texto)) + "}";
        }
    }
}
