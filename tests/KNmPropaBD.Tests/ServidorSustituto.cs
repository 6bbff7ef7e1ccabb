using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace KNmPropaBD.Tests
{
    /// <summary>
    /// Servidor sustituto (stubs/KNmPropaWCF) corriendo en Mono en un puerto local libre
    /// </summary>
    public class ServidorSustituto : IDisposable
    {
        private Process g_proceso;
        private readonly StringBuilder g_salida = new StringBuilder();

        public string Puerto { get; }

        public ServidorSustituto()
        {
            // Binding port 0 makes the OS pick a free loopback port, and stopping the listener
            // releases it so the child server can bind the same number.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            Puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            Inicia();
        }

        /// <summary>
        /// Método que espera hasta cinco segundos a que el servidor escriba el texto
        /// </summary>
        public bool Escribio(string texto)
        {
            // Locked because output lines are appended on another thread.
            return SpinWait.SpinUntil(() => { lock (g_salida) return g_salida.ToString().Contains(texto); }, 5000);
        }

        /// <summary>
        /// Método que abre el servidor y espera a que escuche
        /// </summary>
        private void Inicia()
        {
            string base_ = AppContext.BaseDirectory;
            // Uses the parent folder of the output directory as the build configuration, e.g.
            // ".../bin/Debug/net48/" gives "Debug", so the stub from the same configuration
            // starts.
            string configuracion = new DirectoryInfo(base_).Parent.Name;
            string exe = Path.Combine(base_, "../../../../../stubs/KNmPropaWCF/bin", configuracion, "net48/KNmPropaWCF.exe");
            ProcessStartInfo inicio = new ProcessStartInfo("mono", exe + " " + Puerto)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            ManualResetEventSlim listo = new ManualResetEventSlim();
            g_proceso = Process.Start(inicio);
            g_proceso.OutputDataReceived += (s, e) =>
            {
                lock (g_salida)
                    g_salida.AppendLine(e.Data);
                if (e.Data != null && e.Data.Contains("escucha"))
                    listo.Set();
            };
            g_proceso.BeginOutputReadLine();
            if (!listo.Wait(30000))
                throw new InvalidOperationException("El servidor sustituto no abrió: " + g_salida);
        }

        /// <summary>
        /// Método que cierra el servidor y lo abre de nuevo en el mismo puerto, lo que corta las sesiones
        /// </summary>
        public void Reinicia()
        {
            Dispose();
            Inicia();
        }

        public void Dispose()
        {
            // Closing standard input comes first so the server can exit on its own. It is killed
            // only after ten seconds.
            g_proceso.StandardInput.Close();
            if (!g_proceso.WaitForExit(10000))
                g_proceso.Kill();
            // Waits until the process has actually exited, including after Kill.
            g_proceso.WaitForExit();
        }
    }
}
