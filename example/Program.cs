// Does a COM client's part: Example.exe HOST PORT USER logs in, writes a table of two rows and reads it back.
using System;
using System.Text;
using KBiDotcaBD;

namespace Example
{
    static class Program
    {
        static void Main(string[] args)
        {
            // Disposing kbi at the end of the block comes after the last call; the tests show that
            // calls made after Dispose throw COMException.
            using (KBiDotca kbi = new KBiDotca())
            {
                object salida;
                string error;
                kbi.Set_Appserver(args[0], args[1]);
                // ProgramLogin has to come before the other calls: in the tests, a call made
                // before it throws a COMException that names ProgramLogin.
                Console.WriteLine("ProgramLogin: " + kbi.ProgramLogin(new object[] { args[2] }, out salida, out error) + " " + error);
                // Each EjecutarSQL returns 0 on success, or 1 with the database's message in
                // error.
                Console.WriteLine("EjecutarSQL: " + kbi.EjecutarSQL(new object[] { "CREATE TABLE ejemplo (codigo INTEGER, nombre TEXT)" }, out salida, out error) + " " + error);
                // The values after the SQL text fill the question marks in order, inserting the
                // rows (1, "uno") and (2, "dos").
                Console.WriteLine("EjecutarSQL: " + kbi.EjecutarSQL(new object[] { "INSERT INTO ejemplo VALUES (?, ?), (?, ?)", 1, "uno", 2, "dos" }, out salida, out error) + " " + error);
                Console.WriteLine("AS_GetProviderNames: " + kbi.AS_GetProviderNames());
                int filas;
                object parametros = DBNull.Value, owner = null;
                // A Count of -1 asks for every row, and the tests expect parametros to come back
                // as "".
                byte[] datos = (byte[])kbi.AS_GetRecords("ejemplo", -1, out filas, 0, null, ref parametros, ref owner);
                // The records arrive as UTF-8 text, one line per row with tab-separated values,
                // such as "1\tuno\n".
                Console.Write("AS_GetRecords: " + filas + " rows\n" + Encoding.UTF8.GetString(datos));
                Console.WriteLine("BuscarFechaServidor: " + kbi.BuscarFechaServidor());
            }
        }
    }
}
