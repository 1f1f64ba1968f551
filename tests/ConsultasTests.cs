/*
 * Tests of the service's database calls against the PostgreSQL database named by sDB. Each test
 * first seeds its own rows through Ejecutar, deleting its fixed keys beforehand so the test can be
 * rerun. It then reads them back through Consultar, which takes a DSConsultas batch of queries and
 * returns a DSTablas holding one typed list per table. Further tests check that database errors
 * come back as plain exceptions carrying the server message without leaving connections open.
 * Others cover the mapping between DSTablas lists and DataTables, and the readOnly flag set by
 * Conexion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Xunit;

namespace PeldeTra_ws.Tests
{
    public class ConsultasTests
    {
        /// <summary>
        /// Database name passed on every call, both to the service and to Conexion directly.
        /// </summary>
        const string sDB = "PeldeTra";
        private readonly Registracion_webService oServicio = new Registracion_webService();

        [Fact]
        public void Consultar_devuelve_filas_tipadas_de_dos_tablas()
        {
            oServicio.Ejecutar(sDB, "delete from m_clientes where cli_icodigo in (101, 102)");
            oServicio.Ejecutar(sDB, "insert into m_clientes (cli_icodigo, cli_capellido, \"cli_nActivo\", cli_dalta) values (101, 'Perez', 1, '2020-05-01')");
            // Row 102 leaves cli_nActivo and cli_dalta null, which the asserts below read back as
            // defaults.
            oServicio.Ejecutar(sDB, "insert into m_clientes (cli_icodigo, cli_capellido) values (102, 'Gomez')");
            oServicio.Ejecutar(sDB, "delete from parametros where par_ccodigo = 'T1'");
            // Positional insert, so it depends on the column order of parametros; 3.5 lands in
            // par_nnumero, checked at the end of the test.
            oServicio.Ejecutar(sDB, "insert into parametros values ('T1', 'prueba', 3.5, null, 1)");

            var oConsultas = new DSConsultas();
            // The second argument names the table, which decides which typed list of DSTablas
            // receives the rows.
            oConsultas.AddConsulta("select * from m_clientes where cli_icodigo in (101, 102) order by cli_icodigo", "m_clientes", sDB);
            oConsultas.AddConsulta("select * from parametros where par_ccodigo = 'T1'", "parametros", sDB);
            DSTablas oTablas = oServicio.Consultar(oConsultas);

            Assert.Equal(2, oTablas.Tm_clientes.Count);
            Assert.Equal("Perez", oTablas.Tm_clientes[0].cli_capellido);
            Assert.Equal(1m, oTablas.Tm_clientes[0].cli_nActivo);
            Assert.Equal(new DateTime(2020, 5, 1), oTablas.Tm_clientes[0].cli_dalta);
            // The null cli_dalta of row 102 arrives as DateTime.MinValue rather than failing the
            // read.
            Assert.Equal(DateTime.MinValue, oTablas.Tm_clientes[1].cli_dalta);
            Assert.Equal(3.5m, Assert.Single(oTablas.Tparametros).par_nnumero);
        }

        [Fact]
        public void Ejecutar_cambia_una_fila_que_Consultar_muestra()
        {
            oServicio.Ejecutar(sDB, "delete from parametros where par_ccodigo = 'T2'");
            oServicio.Ejecutar(sDB, "insert into parametros (par_ccodigo, par_cdescripcion) values ('T2', 'viejo')");

            // Ejecutar reports success with true; a failure throws instead, as the error test
            // shows.
            Assert.True(oServicio.Ejecutar(sDB, "update parametros set par_cdescripcion = 'nuevo' where par_ccodigo = 'T2'"));

            var oConsultas = new DSConsultas();
            oConsultas.AddConsulta("select * from parametros where par_ccodigo = 'T2'", "parametros", sDB);
            Assert.Equal("nuevo", Assert.Single(oServicio.Consultar(oConsultas).Tparametros).par_cdescripcion);
        }

        /// <summary>
        /// Counts the sessions open on the current database; count(*) is bigint in PostgreSQL, so
        /// the cell unboxes as long.
        /// </summary>
        private static long Conexiones_abiertas()
        {
            var oConexion = new Conexion();
            oConexion.Generar_DataTable(sDB, "conexiones", "select count(*) from pg_stat_activity where datname = current_database()");
            return (long)oConexion.Dt.Rows[0][0];
        }

        [Fact]
        public void Un_error_de_la_base_vuelve_como_excepcion_con_su_mensaje_y_libera_la_conexion()
        {
            // Baseline taken before any failing call, compared at the end.
            long iConexiones = Conexiones_abiertas();

            // Assert.Throws matches the exact type, so the service must throw Exception itself,
            // not a subclass.
            Exception oError = Assert.Throws<Exception>(() => oServicio.Ejecutar(sDB, "update parametros set no_existe = 1"));
            Assert.Contains("no_existe", oError.Message);

            var oConsultas = new DSConsultas();
            // The table name is valid; only the query fails, so the error comes from the database.
            oConsultas.AddConsulta("select * from tabla_inexistente", "parametros", sDB);
            oError = Assert.Throws<Exception>(() => oServicio.Consultar(oConsultas));
            Assert.Contains("tabla_inexistente", oError.Message);

            // un error que retuviera su conexion haria abrir otra a cada vuelta
            for (int i = 0; i < 3; i++)
            {
                Assert.Throws<Exception>(() => oServicio.Ejecutar(sDB, "update parametros set no_existe = 1"));
                Assert.Throws<Exception>(() => oServicio.Consultar(oConsultas));
            }
            // An equal count means every failed call above gave back its connection.
            Assert.Equal(iConexiones, Conexiones_abiertas());
        }

        [Fact]
        public void ConvertToDataTable_y_Obtener_Tabla_devuelven_las_filas_de_cada_tabla()
        {
            var oTablas = new DSTablas();
            // The second client keeps the default cli_nActivo.
            oTablas.Tm_clientes = new List<m_clientes> { new m_clientes { cli_icodigo = 1, cli_nActivo = 1 }, new m_clientes { cli_icodigo = 2 } };
            oTablas.Tparametros = new List<parametros> { new parametros { par_ccodigo = "A", par_nnumero = 2.5m } };

            DataTable oDt = Convert_DS.ConvertToDataTable(oTablas, "m_clientes");
            Assert.Equal("m_clientes", oDt.TableName);
            Assert.Equal(2, oDt.Rows.Count);
            Assert.Equal(2, oDt.Rows[1]["cli_icodigo"]);
            Assert.Equal(1m, oDt.Rows[0]["cli_nActivo"]);
            // Assert.Same requires the very list stored in DSTablas, not a copy.
            Assert.Same(oTablas.Tm_clientes, oTablas.Obtener_Tabla("m_clientes"));

            // "Parametros" differs in case from the table name, so both lookups must ignore case.
            oDt = Convert_DS.ConvertToDataTable(oTablas, "Parametros");
            Assert.Equal(2.5m, Assert.Single(oDt.Select())["par_nnumero"]);
            Assert.Same(oTablas.Tparametros, oTablas.Obtener_Tabla("Parametros"));
            // An unknown table name yields null rather than an exception.
            Assert.Null(oTablas.Obtener_Tabla("otra"));
        }

        [Fact]
        public void readOnly_indica_si_la_consulta_tiene_clave()
        {
            var oConexion = new Conexion();
            Assert.True(oConexion.Generar_DataTable(sDB, "parametros", "select * from parametros"));
            // select * includes the key column, so the result is editable.
            Assert.False(oConexion.readOnly);

            oConexion = new Conexion();
            // A single non-key column leaves the result without a key, which sets readOnly.
            Assert.True(oConexion.Generar_DataTable(sDB, "parametros", "select par_cdescripcion from parametros"));
            Assert.True(oConexion.readOnly);
        }
    }
}
