/*
 * Prints the connection test result, then every row of the query given as first argument.
 */
#:project src/Apontador/Apontador.csproj
using System.Data;
using Apontador;

Console.WriteLine("TestaConexao: " + FuncoesSQL.TestaConexao());
foreach (DataRow linha in FuncoesSQL.Select(args[0]).Rows)
{
    Console.WriteLine(string.Join(" | ", linha.ItemArray));
}
