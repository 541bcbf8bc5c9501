namespace KSoAcccoBD.Tests {
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// Drives KSoAccco as a COM client does, against the stand-in server hosted in this process on
    /// a free loopback port; the tests of this one class never run at the same time.
    /// </summary>
    public class KSoAcccoTests : IDisposable {
        readonly string port;
        ServiceHost host;
        readonly KSoAccco server = new KSoAccco();
        readonly SlowWriter console = new SlowWriter();

        public KSoAcccoTests() {
            // Port 0 lets the system pick a free port, and the listener is stopped at once so that
            // the service host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            // The service logs from WCF threads, so the capture writer is wrapped to take one lock
            // per write; Console.Out is process-wide and each test replaces it.
            Console.SetOut(TextWriter.Synchronized(console));
            host = AppServer.Program.Open(port);
            server.Set_Appserver("localhost", port);
        }

        public void Dispose() {
            server.Dispose();
            host.Close();
        }

        void Login() {
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out _, out _));
        }

        [Fact]
        public void ProgramLogin_AcceptsRefusesAndRejectsNonArray() {
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out object data, out string error));
            Assert.Equal(new object[] { "ana" }, data);
            Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "" }, out data, out error));
            Assert.Equal("Usuario o clave no valida", error);
            // A string where an array is expected ends in a COMException.
            Assert.Throws<COMException>(() => server.ProgramLogin("ana", out data, out error));
        }

        [Fact]
        public void ProviderCalls_ReachTheServer() {
            // Through Midas.IAppServer, Params and Data are typed object rather than the object[]
            // of the service contract.
            Midas.IAppServer provider = server;
            Login();
            object parameters = DBNull.Value, owner = "dueno";
            // Trace: the name, CLIENTES, 10 and Options 0 come first, then the null command text
            // and the DBNull parameters log as two empty fields, then the owner dueno.
            Assert.Equal("AS_GetRecords|CLIENTES|10|0|||dueno",
                provider.AS_GetRecords("CLIENTES", 10, out int recsOut, 0, null, ref parameters, ref owner));
            Assert.Equal(10, recsOut);
            Assert.Equal("", parameters);
            Assert.Equal(DBNull.Value, provider.AS_ApplyUpdates("CLIENTES", "delta", 5, out int errors, ref owner));
            Assert.Equal(0, errors);
            Assert.Equal("CLIENTES", provider.AS_GetProviderNames());
            Assert.Equal("AS_GetParams|CLIENTES|dueno", provider.AS_GetParams("CLIENTES", ref owner));
            Assert.Equal("AS_DataRequest|CLIENTES|", provider.AS_DataRequest("CLIENTES", DBNull.Value));
            Assert.Equal("fila", provider.AS_RowRequest("CLIENTES", "fila", 1, ref owner));
            parameters = "p";
            provider.AS_Execute("CLIENTES", "borrar", ref parameters, ref owner);
            // AS_Execute returns nothing, so the captured line is the only proof that the call
            // arrived with its arguments.
            Assert.Contains("AS_Execute|CLIENTES|borrar|p|dueno", console.ToString());
        }

        [Fact]
        public void Generic_SendsArraysAndDBNull() {
            Login();
            Assert.Equal(2, server.Generic(new object[] { "a", "b" }, out object data));
            Assert.Equal(new object[] { "a", "b" }, data);
            // DBNull reaches the server as a one-item array holding an empty string, so the count
            // is 1 and that array comes back.
            Assert.Equal(1, server.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
        }

        [Fact]
        public void AnaliticoCalls_ReachTheServer() {
            Login();
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            server.ActualizarSalidas("PROG1");
            server.BuscarPathProgramaArreglo(new object[] { "PROG1" }, "x", "A", "ana", out object data);
            Assert.Equal(new object[] { "PROG1" }, data);
            Assert.Contains("ActualizarSalidas|PROG1", console.ToString());
            Assert.Contains("BuscarPathProgramaArreglo|PROG1|x|A|ana", console.ToString());
        }

        [Fact]
        public void GenerarRMTAndAsignaEmpresa_ReachTheServer() {
            Login();
            Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
            server.AsignaEmpresa(new object[] { "EMP1" });
            Assert.Contains("AsignaEmpresa|EMP1", console.ToString());
        }

        [Fact]
        public void PyprogCalls_ReturnTheServerAnswers() {
            Login();
            var input = new object[] { "select 1", "a" };
            Assert.Equal(2, server.EjecutarSQL(input, out object data, out string error));
            Assert.Equal(input, data);
            Assert.Equal("", error);
            Assert.Equal(2, server.Procesar(input, out data, out error));
            Assert.Equal(input, data);
            Assert.Equal(2, server.Progreso(input, out data, out error));
            Assert.Equal(input, data);
        }

        [Fact]
        public void DroppedChannel_ReconnectsLogsInAgainAndRetries() {
            Login();
            // Reopening the host on the same port drops the client's session while its address
            // stays valid.
            host.Close();
            host = AppServer.Program.Open(port);
            object parameters = DBNull.Value, owner = null;
            Assert.Equal("AS_GetRecords|CLIENTES|5|0|x||",
                server.AS_GetRecords("CLIENTES", 5, out _, 0, "x", ref parameters, ref owner));
            // There are two login lines: one from Login above and one that KSoAccco sent again
            // with the same user and password when it reconnected before retrying.
            Assert.Equal(2, console.ToString().Split('\n').Count(l => l.Trim() == "ProgramLogin|ana|clave"));
        }

        /// <summary>
        /// Holds up the server's answer for two seconds after it has logged a call that starts with
        /// Slow.
        /// </summary>
        class SlowWriter : StringWriter {
            public string Slow = "-";
            public override void WriteLine(string value) {
                base.WriteLine(value);
                // The sleep follows the write, so the server has already logged the call before
                // its answer is held up.
                if (value.StartsWith(Slow)) Thread.Sleep(2000);
            }
        }

        void ShortTimeout(string slow) {
            console.Slow = slow;
            // The private com field of KSoAccco is read by reflection, so renaming that field
            // breaks these tests.
            var com = (IContextChannel)typeof(KSoAccco).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            // One second is below the writer's two-second delay, so the slowed call times out at
            // the client.
            com.OperationTimeout = TimeSpan.FromSeconds(1);
        }

        [Fact]
        public void Timeout_AfterTheServerApplied_IsReportedAndNotSentAgain() {
            Login();
            ShortTimeout("AS_ApplyUpdates");
            object owner = null;
            Assert.Throws<COMException>(() => server.AS_ApplyUpdates("CLIENTES", "delta", 0, out _, ref owner));
            // The channel that timed out is replaced by pointing at the server again and logging
            // in anew.
            server.Set_Appserver("localhost", port);
            Login();
            ShortTimeout("EjecutarSQL");
            Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "insert" }, out _, out _));
            // Each slowed call was logged once: after a timeout KSoAccco reports the error and
            // does not resend the call, unlike the dropped channel above.
            Assert.Single(console.ToString().Split('\n'), l => l.StartsWith("AS_ApplyUpdates|"));
            Assert.Single(console.ToString().Split('\n'), l => l.StartsWith("EjecutarSQL|"));
        }

        [Fact]
        public void ServerFault_ReachesCallerAsCOMException() {
            Login();
            object owner = null;
            var ex = Assert.Throws<COMException>(() => server.AS_GetParams("", ref owner));
            Assert.Equal("Proveedor no encontrado", ex.Message);
        }

        [Fact]
        public void Dispose_ClosesTheChannel() {
            Login();
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
