// Stand-in for the application server behind ServiceReference.IKBiDotcaWCF, which can't be had here:
// a plain WCF service on net.tcp that keeps each session's user and company and one in-memory
// SQLite database for the whole server. Start it with the port as its first argument.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KBiDotcaBD.ServiceReference;
using Mono.Data.Sqlite;

namespace KBiDotcaWCF
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKBiDotcaWCF
    {
        private static readonly SqliteConnection db = AbrirBase();
        private string usuario;
        private string empresa;

        static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]));
            Console.WriteLine("KBiDotcaWCF listening on " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IKBiDotcaWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/IKBiDotcaWCF");
            host.Open();
            return host;
        }

        private static SqliteConnection AbrirBase()
        {
            SqliteConnection conexion = new SqliteConnection("Data Source=:memory:");
            conexion.Open();
            new SqliteCommand("CREATE TABLE salidas (programa TEXT, usuario TEXT)", conexion).ExecuteNonQuery();
            return conexion;
        }

        // Runs sql with its parameters; an SQL error comes back as a fault with the database's message.
        private static List<object[]> Ejecutar(string sql, object[] parametros, out int cambiadas, out string columnas)
        {
            List<object[]> filas = new List<object[]>();
            lock (db)
            {
                try
                {
                    using (SqliteCommand comando = new SqliteCommand(sql, db))
                    {
                        foreach (object valor in parametros) comando.Parameters.Add(new SqliteParameter { Value = valor });
                        using (SqliteDataReader lector = comando.ExecuteReader())
                        {
                            columnas = string.Join(",", Enumerable.Range(0, lector.FieldCount).Select(lector.GetName));
                            while (lector.Read())
                            {
                                object[] fila = new object[lector.FieldCount];
                                lector.GetValues(fila);
                                filas.Add(fila.Select(v => v is DBNull ? null : v).ToArray());
                            }
                            cambiadas = lector.RecordsAffected;
                        }
                    }
                }
                catch (SqliteException e)
                {
                    throw new FaultException(e.Message);
                }
            }
            return filas;
        }

        private static List<object[]> Ejecutar(string sql, params object[] parametros)
        {
            return Ejecutar(sql, parametros, out _, out _);
        }

        // Rows as the AS_ calls send them: UTF-8 text, a line a row, values tab-separated.
        private static byte[] Texto(IEnumerable<object[]> filas)
        {
            StringBuilder texto = new StringBuilder();
            foreach (object[] fila in filas) texto.Append(string.Join("\t", fila.Select(Convert.ToString))).Append('\n');
            return Encoding.UTF8.GetBytes(texto.ToString());
        }

        private void Sesion()
        {
            if (usuario == null) throw new FaultException("No hay sesión: llame antes a ProgramLogin");
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Sesion();
            string delta = Delta as string ?? Encoding.UTF8.GetString((byte[])Delta);
            List<string> errores = new List<string>();
            foreach (string linea in delta.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] valores = linea.Split('\t');
                try
                {
                    Ejecutar("INSERT INTO " + ProviderName + " VALUES (" + string.Join(",", valores.Select(v => "?")) + ")", valores);
                }
                catch (FaultException e)
                {
                    errores.Add(e.Message);
                }
            }
            ErrorCount = errores.Count;
            return errores.Count == 0 ? null : string.Join("\n", errores);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Sesion();
            bool ninguno = Params.Length == 1 && "".Equals(Params[0]);
            List<object[]> filas = Ejecutar(CommandText == "" ? "SELECT * FROM " + ProviderName : CommandText, ninguno ? new object[0] : Params);
            if (Count >= 0 && filas.Count > Count) filas.RemoveRange(Count, filas.Count - Count);
            RecsOut = filas.Count;
            return Texto(filas);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Sesion();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Sesion();
            return string.Join(",", Ejecutar("SELECT name FROM sqlite_master WHERE type = 'table'").Select(f => f[0]));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Sesion();
            string columnas;
            Ejecutar("SELECT * FROM " + ProviderName + " LIMIT 0", new object[0], out _, out columnas);
            return columnas;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Sesion();
            return Texto(Ejecutar("SELECT * FROM " + ProviderName + " WHERE rowid = ?", Row));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Sesion();
            int cambiadas;
            Ejecutar(CommandText, Params as object[] ?? new[] { Params }, out cambiadas, out _);
            OwnerData = cambiadas;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if ("".Equals(pDataIN[0] ?? ""))
            {
                pStError = "Falta el usuario";
                return 1;
            }
            usuario = pDataIN[0].ToString();
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Sesion();
            Ejecutar("INSERT INTO salidas (programa, usuario) VALUES (?, ?)", pStCodProg, usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pArrPrograma.Select(codigo => (object)(empresa + "/" + codigo)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion();
            pDataOUT = null;
            pStError = "";
            try
            {
                pDataOUT = Ejecutar((string)pDataIN[0], pDataIN.Skip(1).ToArray()).ToArray<object>();
                return 0;
            }
            catch (FaultException e)
            {
                pStError = e.Message;
                return 1;
            }
        }
    }
}
