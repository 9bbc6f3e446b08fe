/*
 * Exercises KBiDotca's calls, together with their error paths, against Servidor hosted in the same
 * process. xUnit builds a new class instance for each test, so each test opens its own host on
 * port 18523 and points kbi at it, and Dispose then disposes kbi and aborts that host. The server
 * keeps its SQLite database in a static field, so tables outlive the host and last across tests;
 * each test therefore creates its own table name. Login and Sql assert success, so a failing step
 * stops the test at that call.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KBiDotcaBD;
using KBiDotcaWCF;
using Xunit;

namespace KBiDotcaBD.Tests
{
    // Drives KBiDotca as a COM client would, against the stand-in server hosted in this process.
    public class KBiDotcaTests : IDisposable
    {
        private const int Puerto = 18523;
        private ServiceHost host = Servidor.Abrir(Puerto);
        private readonly KBiDotca kbi = new KBiDotca();

        public KBiDotcaTests()
        {
            // Set_Appserver runs before any test body, so every call reaches this test's host.
            kbi.Set_Appserver("localhost", Puerto.ToString());
        }

        public void Dispose()
        {
            kbi.Dispose();
            host.Abort();
        }

        private void Login()
        {
            object salida;
            string error;
            // "ana" is the user that ActualizarSalidas later records in salidas.
            Assert.Equal(0, kbi.ProgramLogin(new object[] { "ana" }, out salida, out error));
        }

        private object[] Sql(params object[] sql)
        {
            object salida;
            string error;
            // Element 0 is the SQL text and the remaining elements fill its question marks; the
            // rows come back as object arrays.
            Assert.Equal(0, kbi.EjecutarSQL(sql, out salida, out error));
            return (object[])salida;
        }

        private string Registros(string tabla, int count, out int recsOut)
        {
            object parametros = DBNull.Value, owner = null;
            object datos = kbi.AS_GetRecords(tabla, count, out recsOut, 0, null, ref parametros, ref owner);
            // Passing DBNull.Value parameters and a null command text should turn parametros into
            // "" and read the whole table.
            Assert.Equal("", parametros);
            return Encoding.UTF8.GetString((byte[])datos);
        }

        [Fact]
        public void LoginReturnsTheUserOrTheError()
        {
            object salida;
            string error;
            Assert.Equal(1, kbi.ProgramLogin(new object[] { "" }, out salida, out error));
            Assert.NotEmpty(error);
            Assert.Equal(0, kbi.ProgramLogin(new object[] { "ana" }, out salida, out error));
            Assert.Equal(new object[] { "ana" }, salida);
        }

        [Fact]
        public void CallBeforeLoginIsACOMExceptionWithTheServerMessage()
        {
            object salida;
            // This test never logs in, and the session belongs to a fresh server instance, so the
            // call has no user.
            COMException e = Assert.Throws<COMException>(() => kbi.Generic(new object[] { 1 }, out salida));
            Assert.Contains("ProgramLogin", e.Message);
        }

        [Fact]
        public void MidasCalls()
        {
            Login();
            Sql("CREATE TABLE midas (codigo INTEGER, nombre TEXT)");
            Sql("INSERT INTO midas VALUES (?, ?), (?, ?)", 1, "uno", 2, "dos");
            Assert.Contains("midas", ((string)kbi.AS_GetProviderNames()).Split(','));

            int recs;
            Assert.Equal("1\tuno\n2\tdos\n", Registros("midas", -1, out recs));
            Assert.Equal(2, recs);
            // A Count of 1 cuts the two stored rows down to the first one, and recs reports 1
            // rather than 2.
            Assert.Equal("1\tuno\n", Registros("midas", 1, out recs));
            Assert.Equal(1, recs);
            Assert.Contains("no such table", Assert.Throws<COMException>(() => Registros("ninguna", -1, out recs)).Message);

            int errores;
            object owner = null;
            // The delta is one tab-separated row, inserted as (3, "tres"); when no row fails, the
            // result is DBNull.Value and the count is 0.
            Assert.Equal(DBNull.Value, kbi.AS_ApplyUpdates("midas", Encoding.UTF8.GetBytes("3\ttres\n"), -1, out errores, ref owner));
            Assert.Equal(0, errores);
            Assert.Equal("1\tuno\n2\tdos\n3\ttres\n", Registros("midas", -1, out recs));

            // Row 2 is the rowid, which here is the second inserted row, (2, "dos").
            Assert.Equal("2\tdos\n", Encoding.UTF8.GetString((byte[])kbi.AS_RowRequest("midas", 2, 0, ref owner)));
            Assert.Equal("codigo,nombre", kbi.AS_GetParams("midas", ref owner));
            // DBNull.Value as the data joins to an empty string.
            Assert.Equal("", kbi.AS_DataRequest("midas", DBNull.Value));

            object parametros = 1;
            kbi.AS_Execute("midas", "UPDATE midas SET nombre = 'x' WHERE codigo > ?", ref parametros, ref owner);
            // The condition codigo > 1 matches rows 2 and 3, so owner receives the count of
            // changed rows, 2.
            Assert.Equal(2, owner);
        }

        [Fact]
        public void KBiDotcaCalls()
        {
            Login();
            object salida;
            string error;
            // DBNull.Value reaches the server as the single element "", so Generic returns a
            // length of 1.
            Assert.Equal(1, kbi.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
            Assert.InRange(kbi.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

            kbi.AsignaEmpresa(new object[] { "E1" });
            kbi.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "", "", "", out salida);
            // The company from AsignaEmpresa prefixes each program code with a slash.
            Assert.Equal(new object[] { "E1/P1", "E1/P2" }, salida);
            Assert.Equal(3, kbi.GenerarRMT(new object[] { 1, 2, 3 }));

            kbi.ActualizarSalidas("P9");
            Assert.Equal(new object[] { new object[] { "ana" } }, Sql("SELECT usuario FROM salidas WHERE programa = ?", "P9"));
            Assert.Equal(1, kbi.EjecutarSQL(new object[] { "SELEC 1" }, out salida, out error));
            // A bad statement gives 1 and the SQLite message instead of an exception.
            Assert.Contains("syntax error", error);
        }

        [Fact]
        public void LostConnectionReconnectsAndLogsInAgain()
        {
            Login();
            Sql("CREATE TABLE perdida (codigo INTEGER)");
            int recs;
            // Aborting the host drops the connection, and the new host has no session, yet the
            // call succeeds without Login, so kbi reconnects and logs in again; the table survives
            // because the database is static.
            host.Abort();
            host = Servidor.Abrir(Puerto);
            Assert.Equal("", Registros("perdida", -1, out recs));
            host.Abort();
            host = Servidor.Abrir(Puerto);
            // The second abort checks the same recovery through EjecutarSQL.
            Assert.Empty(Sql("SELECT * FROM perdida"));
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            Login();
            kbi.Dispose();
            object salida;
            // After Dispose the channel is closed, so a call throws COMException.
            Assert.Throws<COMException>(() => kbi.Generic(new object[] { 1 }, out salida));
        }
    }
}
