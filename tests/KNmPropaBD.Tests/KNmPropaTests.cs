/*
 * Checks each KNmPropa method, called the way the COM client calls it, against the substitute
 * server started by the ServidorSustituto fixture, which all tests of this class share. Most tests
 * get their object from Ingresa, which logs in as "ana" and assigns EMP01. The tests expect server
 * faults to reach the caller as COMException carrying the server's text, while ProgramLogin and
 * EjecutarSQL report a refusal as a return of 1 with the error in an out string. Rows live in the
 * server process, so each test that writes them uses its own provider name, and one test restarts
 * the server to cut the open sessions.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmPropaBD.Tests
{
    /// <summary>
    /// Pruebas de cada tarea de KNmPropa, como la llama el cliente COM, sobre el servidor sustituto
    /// </summary>
    public class KNmPropaTests : IClassFixture<ServidorSustituto>
    {
        /// <summary>
        /// Holds the one fixture instance shared by all tests of the class; it supplies the port.
        /// </summary>
        private readonly ServidorSustituto g_servidor;

        public KNmPropaTests(ServidorSustituto servidor)
        {
            g_servidor = servidor;
        }

        /// <summary>
        /// Método que crea KNmPropa, lo conecta, ingresa y asigna la empresa EMP01
        /// </summary>
        private KNmPropa Ingresa()
        {
            // The caller owns the returned object and disposes it. A failed login fails the test
            // here, before the test's own checks run.
            KNmPropa propa = new KNmPropa();
            object datos;
            string error;
            propa.Set_Appserver("localhost", g_servidor.Puerto);
            Assert.Equal(0, propa.ProgramLogin(new object[] { "ana" }, out datos, out error));
            propa.AsignaEmpresa(new object[] { "EMP01" });
            return propa;
        }

        [Fact]
        public void ProgramLogin_ingresa_o_devuelve_1_con_el_error_del_servidor()
        {
            using (KNmPropa propa = new KNmPropa())
            {
                object datos;
                string error;
                propa.Set_Appserver("localhost", g_servidor.Puerto);
                // An empty user is refused with 1 and the server's message, and this happens
                // without an exception.
                Assert.Equal(1, propa.ProgramLogin(new object[] { "" }, out datos, out error));
                Assert.Contains("Usuario vacío", error);
                Assert.Equal(0, propa.ProgramLogin(new object[] { "ana" }, out datos, out error));
                Assert.Equal("ana", ((object[])datos)[0]);
                // Port "1" is expected to have no server listening, so the connection failure also
                // comes back as 1, with an error naming the host.
                propa.Set_Appserver("localhost", "1");
                Assert.Equal(1, propa.ProgramLogin(new object[] { "ana" }, out datos, out error));
                Assert.Contains("localhost", error);
            }
        }

        [Fact]
        public void AsignaEmpresa_fija_la_empresa_de_la_sesion_y_la_vacia_da_COMException()
        {
            using (KNmPropa propa = Ingresa())
            {
                object datos;
                string error;
                propa.EjecutarSQL(new object[] { "UPDATE lotes SET estado = 'A'" }, out datos, out error);
                // The company comes first in the echoed output, which shows that AsignaEmpresa set
                // it for the session.
                Assert.Equal(new object[] { "EMP01", "UPDATE lotes SET estado = 'A'" }, (object[])datos);
                Assert.Contains("Empresa vacía", Assert.Throws<COMException>(() => propa.AsignaEmpresa(new object[] { "" })).Message);
            }
        }

        [Fact]
        public void BuscarFechaServidor_devuelve_el_reloj_del_servidor()
        {
            // A window of one minute either side allows for call time, since the server runs on
            // the same machine.
            using (KNmPropa propa = Ingresa())
                Assert.InRange(propa.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_llega_al_servidor_y_el_codigo_vacio_da_COMException()
        {
            using (KNmPropa propa = Ingresa())
            {
                propa.ActualizarSalidas("KNmRecep");
                // Escribio polls the server's console output for up to five seconds.
                Assert.True(g_servidor.Escribio("Salidas de KNmRecep actualizadas por ana"));
                Assert.Contains("Código de programa vacío", Assert.Throws<COMException>(() => propa.ActualizarSalidas("")).Message);
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_da_una_ruta_por_programa()
        {
            using (KNmPropa propa = Ingresa())
            {
                object datos;
                propa.BuscarPathProgramaArreglo(new object[] { "KNmPropa", "KNmRecep" }, "/e=1", "A", "ana", out datos);
                // Only the ends are checked: each path is the program name plus ".exe", followed
                // by the parameters.
                Assert.Collection((object[])datos, p => Assert.EndsWith("KNmPropa.exe /e=1", (string)p), p => Assert.EndsWith("KNmRecep.exe /e=1", (string)p));
            }
        }

        [Fact]
        public void GenerarRMT_da_numeros_seguidos_y_los_datos_vacios_dan_COMException()
        {
            using (KNmPropa propa = Ingresa())
            {
                int primero = propa.GenerarRMT(new object[] { "MP-001", 250 });
                // Only the step of one between the two numbers is checked, because the counter in
                // the server also moves with other tests.
                Assert.Equal(primero + 1, propa.GenerarRMT(new object[] { "MP-002", 80 }));
                Assert.Contains("Datos vacíos", Assert.Throws<COMException>(() => propa.GenerarRMT(new object[0])).Message);
            }
        }

        [Fact]
        public void Generic_envia_los_datos_y_DBNull_como_cadena_vacia()
        {
            using (KNmPropa propa = Ingresa())
            {
                object datos;
                // The return value is the number of elements sent (2), and the output is the
                // company followed by those elements.
                Assert.Equal(2, propa.Generic(new object[] { "lote", 12 }, out datos));
                Assert.Equal(new object[] { "EMP01", "lote", 12 }, (object[])datos);
                // DBNull.Value arrives as a single empty string, so the return is 1 and the output
                // is { "EMP01", "" }.
                Assert.Equal(1, propa.Generic(DBNull.Value, out datos));
                Assert.Equal(new object[] { "EMP01", "" }, (object[])datos);
            }
        }

        [Fact]
        public void EjecutarSQL_devuelve_1_con_el_error_si_la_sentencia_esta_vacia()
        {
            using (KNmPropa propa = Ingresa())
            {
                object datos;
                string error;
                Assert.Equal(1, propa.EjecutarSQL(new object[] { "" }, out datos, out error));
                Assert.Contains("Sentencia vacía", error);
            }
        }

        [Fact]
        public void AS_lee_las_filas_nombres_y_parametros_del_proveedor()
        {
            using (KNmPropa propa = Ingresa())
            {
                int cuenta;
                object dueño = null;
                object parametros = new object[] { "activo", 1 };
                // The rows are created by AS_ApplyUpdates. AS_Execute then stores the parameters
                // that AS_GetParams must return.
                propa.AS_ApplyUpdates("dspLectura", new object[] { new object[] { 1, "Harinas" }, new object[] { 2, "Azúcar" } }, -1, out cuenta, ref dueño);
                propa.AS_Execute("dspLectura", "UPDATE proveedores SET activo = :activo", ref parametros, ref dueño);
                // Params is sent as DBNull, as a string and as an array. Each time a Count of 1
                // gives one row, and Params comes back as an empty string.
                foreach (object enviados in new object[] { DBNull.Value, "activo", new object[] { "activo", 1 } })
                {
                    parametros = enviados;
                    Assert.Single((object[])propa.AS_GetRecords("dspLectura", 1, out cuenta, 0, null, ref parametros, ref dueño));
                    Assert.Equal(1, cuenta);
                    Assert.Equal("", parametros);
                }
                Assert.Contains("dspLectura", (object[])propa.AS_GetProviderNames());
                Assert.Equal(new object[] { "activo", 1 }, (object[])propa.AS_GetParams("dspLectura", ref dueño));
                // The row is found by its first element, 2.
                Assert.Equal(new object[] { 2, "Azúcar" }, (object[])propa.AS_RowRequest("dspLectura", new object[] { 2 }, 0, ref dueño));
                Assert.Single((object[])propa.AS_DataRequest("dspLectura", new object[] { 1 }));
                // DBNull as Data matches no key, so the result is an empty array.
                Assert.Empty((object[])propa.AS_DataRequest("dspLectura", DBNull.Value));
            }
        }

        [Fact]
        public void AS_ApplyUpdates_devuelve_DBNull_y_un_proveedor_desconocido_da_COMException()
        {
            using (KNmPropa propa = Ingresa())
            {
                int errores;
                object dueño = null;
                object parametros = null;
                // The null result from the server reaches the caller as DBNull.Value.
                Assert.Equal(DBNull.Value, propa.AS_ApplyUpdates("dspEscritura", new object[] { new object[] { 7, "Sal" } }, -1, out errores, ref dueño));
                Assert.Equal(0, errores);
                Assert.Contains("Proveedor desconocido", Assert.Throws<COMException>(() => propa.AS_Execute("dspNinguno", "DELETE", ref parametros, ref dueño)).Message);
            }
        }

        [Fact]
        public void Tras_cortarse_la_sesion_reconecta_e_ingresa_de_nuevo_donde_el_codigo_lo_hace()
        {
            using (KNmPropa sql = Ingresa())
            using (KNmPropa registros = Ingresa())
            {
                // generico is not disposed here: Dispose_cierra_el_canal shows that a disposed
                // object fails with ObjectDisposedException. Left open, its failure comes from the
                // lost session.
                KNmPropa generico = Ingresa();
                int cuenta;
                object dueño = null;
                object datos;
                string error;
                // Stopping and restarting the server cuts all three sessions and empties its rows.
                // That is why dspReconexion then holds exactly the one row added after the
                // restart.
                g_servidor.Reinicia();
                Assert.Equal(0, sql.EjecutarSQL(new object[] { "UPDATE lotes SET estado = 'B'" }, out datos, out error));
                Assert.Equal(DBNull.Value, registros.AS_ApplyUpdates("dspReconexion", new object[] { new object[] { 3, "Maíz" } }, -1, out cuenta, ref dueño));
                object parametros = DBNull.Value;
                Assert.Single((object[])registros.AS_GetRecords("dspReconexion", -1, out cuenta, 0, "", ref parametros, ref dueño));
                // After the restart, EjecutarSQL and the AS_ calls work again, while Generic fails
                // with the server's inactivity message.
                Assert.Contains("El tiempo de inactividad", Assert.Throws<COMException>(() => generico.Generic(new object[] { "lote" }, out datos)).Message);
            }
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            KNmPropa propa = Ingresa();
            propa.Dispose();
            // After Dispose, even a call with no arguments gives a COMException whose message
            // names ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => propa.BuscarFechaServidor()).Message);
        }
    }
}
