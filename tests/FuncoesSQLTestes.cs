/*
 * Runs FuncoesSQL against a SQL Server that the APONTADOR_SERVIDOR environment variable points to.
 * Executa, Select, TestaConexao and GravaUsuarioTrabalhando are checked, and Help reads stored
 * values back on its own.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using Xunit;

namespace Apontador
{
    public class FuncoesSQLTestes
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset undoes the server change made
        /// in the connection test.
        /// </summary>
        public FuncoesSQLTestes()
        {
            Environment.SetEnvironmentVariable("APONTADOR_SERVIDOR", "127.0.0.1");
        }

        [Fact]
        public void ExecutaGravaESelectDevolveAsLinhas()
        {
            Assert.True(FuncoesSQL.Executa(new StringBuilder("create table tbponto (id int, nome varchar(20)); insert into tbponto values (1, 'Ana'), (2, 'Rui')")));
            var dt = FuncoesSQL.Select("select id, nome from tbponto order by id");
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("Rui", dt.Rows[1]["nome"]);
        }

        [Fact]
        public void ExecutaComErroDevolveFalsoENadaFica()
        {
            Assert.True(FuncoesSQL.Executa(new StringBuilder("create table tblote (id int)")));
            // A false result with tblote still empty shows that the first insert was undone when
            // the second failed.
            Assert.False(FuncoesSQL.Executa(new StringBuilder("insert into tblote values (1); insert into tbnenhuma values (1)")));
            Assert.Equal(0, FuncoesSQL.Select("select id from tblote").Rows.Count);
        }

        [Fact]
        public void TestaConexaoDizSeOServidorResponde()
        {
            Assert.True(FuncoesSQL.TestaConexao());
            // Port 1, after the comma, makes the connection fail.
            Environment.SetEnvironmentVariable("APONTADOR_SERVIDOR", "127.0.0.1,1");
            Assert.False(FuncoesSQL.TestaConexao());
        }

        [Fact]
        public void GravaUsuarioTrabalhandoMarcaOCPF()
        {
            string sSql = "select tbusuarios_trabalhando from tbusuarios";
            // ExecuteScalar reads only the first row, so this user must be the only one in the
            // table.
            Help("insert into tbusuarios values ('12345678901', 0)");
            FuncoesSQL.GravaUsuarioTrabalhando("12345678901", true);
            Assert.Equal(1, Help(sSql));
            FuncoesSQL.GravaUsuarioTrabalhando("12345678901", false);
            Assert.Equal(0, Help(sSql));
        }

        /// <summary>
        /// Opens its own connection so results don't depend on Select; the using block closes it.
        /// </summary>
        private static int Help(string sSql)
        {
            using (var conexao = new SqlConnection(FuncoesSQL.connStringHelp()))
            {
                conexao.Open();
                return Convert.ToInt32(new SqlCommand(sSql, conexao).ExecuteScalar());
            }
        }
    }
}
