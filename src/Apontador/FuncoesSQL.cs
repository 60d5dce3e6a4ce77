using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Apontador
{
    internal class FuncoesSQL
    {

        /// <summary>
        /// The server comes from APONTADOR_SERVIDOR when set, otherwise a fixed default; the
        /// database is PONTO.
        /// </summary>
        public static string connString()
        {
            return @"server = " + (Environment.GetEnvironmentVariable("APONTADOR_SERVIDOR") ?? "192.168.11.22") + @";
                                Database = PONTO;
                                    User ID=<db_user>;Password=<db_password>; ";
        }

        public static DataTable Select(string st_SQl)
        {
            DataSet dsDataSet = new DataSet();
            var objConn = new SqlConnection(connString());
            objConn.Open();
            using (SqlDataAdapter dal = new SqlDataAdapter(st_SQl, objConn))
            {
                dal.Fill(dsDataSet);
            }
            // Only the first result set is returned; a statement producing none has no table at
            // index 0.
            DataTable dt = dsDataSet.Tables[0];
            objConn.Close();
            return dt;
        }

        public static bool TestaConexao()
        {
            using (SqlConnection objConn = new SqlConnection(connString()))
            {
                try
                {
                    // Any failure to open counts as unreachable; the exception itself is
                    // discarded.
                    objConn.Open();
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
        }

        public static bool Executa(StringBuilder sSql)
        {
            using (SqlConnection myConnection = new SqlConnection(connString()))
            {
                // Opening happens outside the try, so a connection failure throws instead of
                // returning false.
                myConnection.Open();
                SqlTransaction myTransaction = myConnection.BeginTransaction();
                using (SqlCommand Comando = new SqlCommand(sSql.ToString(), myConnection))
                {
                    try
                    {
                        Comando.Connection = myConnection;
                        Comando.Transaction = myTransaction;
                        Comando.CommandType = CommandType.Text;
                        // The whole batch runs in one transaction: any failing statement rolls
                        // back all of it.
                        Comando.ExecuteNonQuery();
                        myTransaction.Commit();

                    }
                    catch (System.Exception)
                    {
                        myTransaction.Rollback();
                        myConnection.Close();
                        return false;
                    }
                }
                myConnection.Close();
            }
            return true;
        }
        public static void GravaUsuarioTrabalhando(string stCPF, bool blTrabalhando)
        {
            // Only the flag is inlined, as literal 1 or 0; the CPF is bound as a parameter.
            string sSql = String.Format("update tbusuarios set tbusuarios_trabalhando = {0} where tbusuarios_cpf = @cpf", blTrabalhando ? "1" : "0");
            // This writes to the HELPWEB3 database, not PONTO.
            using (SqlConnection myConnection = new SqlConnection(FuncoesSQL.connStringHelp()))
            {
                myConnection.Open();
                SqlTransaction myTransaction = myConnection.BeginTransaction();
                using (SqlCommand Comando = new SqlCommand(sSql, myConnection))
                {
                    try
                    {
                        Comando.Connection = myConnection;
                        Comando.Transaction = myTransaction;
                        Comando.CommandType = CommandType.Text;
                        // A null CPF is sent as an empty string.
                        Comando.Parameters.AddWithValue("@cpf", stCPF ?? string.Empty);
                        Comando.ExecuteNonQuery();
                        myTransaction.Commit();
                    }
                    catch (System.Exception)
                    {
                        // Errors are rolled back and swallowed; the caller gets no indication of
                        // failure.
                        myTransaction.Rollback();
                        myConnection.Close();
                    }
                }
                myConnection.Close();
            }
        }

        public static string connStringHelp()
        {
            return @"server = " + (Environment.GetEnvironmentVariable("APONTADOR_SERVIDOR") ?? "192.168.11.22") + @";
                                Database = HELPWEB3;
                                    User ID=<db_user>;Password=<db_password>; ";
        }
    }
}
