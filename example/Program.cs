// Does a COM client's part: Example.exe HOST PORT USER PASSWORD
namespace Example {
    using System;
    using KSoAcccoBD;

    class Program {
        static void Main(string[] args) {
            var server = new KSoAccco();
            server.Set_Appserver(args[0], args[1]);
            // The user and password travel as one object array, and a return of 0 means the login
            // was accepted; only then do the later calls run.
            int ret = server.ProgramLogin(new object[] { args[2], args[3] }, out object data, out string error);
            Console.WriteLine($"ProgramLogin: {ret} {error}");
            if (ret == 0) {
                Console.WriteLine($"BuscarFechaServidor: {server.BuscarFechaServidor()}");
                object parameters = DBNull.Value, ownerData = null;
                // Params and OwnerData are passed by reference, so both need variables; 10 is the
                // Count argument.
                object records = server.AS_GetRecords("CLIENTES", 10, out int recsOut, 0, "select nombre",
                    ref parameters, ref ownerData);
                Console.WriteLine($"AS_GetRecords: {records}");
            }
            server.Dispose();
        }
    }
}
