using System;
using System.Collections;
using System.Configuration;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace PeldeTra_ws
{
    /// <summary>
    /// Each call keeps its provider objects in fields and overwrites those of the previous call.
    /// Error keeps the message of the last failure.
    /// </summary>
    public class Conexion
    {
        /// <summary>
        /// Muestra el ultimo error que produjo algun metodo de la clase
        /// </summary>
        public String Error = " ";
        /// <summary>
        /// Informa si el DataSet es de solo lectura
        /// </summary>
        public bool readOnly = false;
        /// <summary>
        /// Esquema de las tablas obtenidas
        /// </summary>
        public Dictionary<string, Hashtable> Esquema = new Dictionary<string, Hashtable>();
        /// <summary>
        /// Valores de los campos del SELECT. El indice es un String con el nombre del campo.
        /// </summary>
        public Dictionary<string, string> Value = new Dictionary<string, string>();
        private DataTable schemaTable = null;
        private DbProviderFactory dbpf = null;
        private DbConnection dbcon = null;
        private DbCommand dbcmd = null;
        private DbCommandBuilder dbcmdb = null;
        private DbDataAdapter dbda = null;
        private DbDataReader dbdr = null;
        private DbTransaction dbtra = null;
        private DataTable loDt = new DataTable();

        public DataTable Dt
        {
            get { return loDt; }
            set { loDt = value; }
        }

        /// <summary>
        /// Ejecuta una accion sobre la base de datos. No retorna datos
        /// </summary>
        /// <param name="sCommand">Sentencia de alteracion: Insert, Update, Delete</param>
        public bool ejecutar(string sDB, string sCommand)
        {
            // Error is cleared first, so a true return always leaves it empty.
            Error = string.Empty; bool lRetorno = true;

            string sConectionString = "";                // Cadena de Conexion
            // The lookup runs before the try, so an sDB missing from the configuration throws to
            // the caller instead of setting Error and returning false. In Generar_DataTable the
            // lookup is inside the try.
            sConectionString = ConfigurationManager.ConnectionStrings[sDB].ConnectionString;
            var sProveedor = System.Configuration.ConfigurationManager.ConnectionStrings[sDB].ProviderName;

            try
            {
                // The provider invariant name from configuration picks the factory, so the same
                // code serves any configured provider.
                dbpf = DbProviderFactories.GetFactory(sProveedor);

                dbcon = dbpf.CreateConnection();
                dbcon.ConnectionString = sConectionString;

                // usando adaptadores de datos
                dbda = dbpf.CreateDataAdapter();

                dbcon.Open();

                dbcmd = dbpf.CreateCommand();
                dbcmd.CommandType = CommandType.Text;
                dbcmd.CommandText = sCommand;

                dbcmd.Connection = dbcon;

                // The affected-row count is discarded; the result only says whether the statement
                // threw.
                dbcmd.ExecuteNonQuery();

                dbcon.Close();
                dbda.Dispose();
                dbcmd.Dispose();
                dbcon.Dispose();
                lRetorno = true;
            }
            catch (SqlException e)
            {
                Error = "Error:" + e.Message;
                lRetorno = false;
            }
            catch (Exception e)
            {
                Error = "Error:" + e.Message;
                lRetorno = false;
            }
            finally
            {
                // la conexion se cierra tambien cuando la sentencia falla
                if (dbcon != null) dbcon.Close();
            }
            return (lRetorno);
        }
        /// <summary>
        /// Tabla serves both as the source table and inside the query text.
        /// </summary>
        public bool Generar_DataTable(string sDB,string Tabla)
        {
            Error = string.Empty;
            return Generar_DataTable(sDB,Tabla, "select * from " + Tabla);
        }

        /// <summary>
        /// Ejecuta una consulta de datos
        /// </summary>
        /// <param name="sDB">Objeto de la base de datos</param>
        /// <param name="sCommand">Sentencia SQL</param>
        /// <param name="Tabla">Tabla de donde provienen los datos</param>
        /// <returns>Devuelve true si se ejecuto correctamente</returns>
        public bool Generar_DataTable(string sDB,string Tabla, string sCommand)
        {
            Error = string.Empty; bool lRetorno = true;
            try
            {

                string sConectionString = "";                // Cadena de Conexion
                sConectionString = ConfigurationManager.ConnectionStrings[sDB].ConnectionString;
                var sProveedor = System.Configuration.ConfigurationManager.ConnectionStrings[sDB].ProviderName;

                dbpf = DbProviderFactories.GetFactory(sProveedor);

                dbcon = dbpf.CreateConnection();
                dbcon.ConnectionString = sConectionString;

                // usando adaptadores de datos
                dbda = dbpf.CreateDataAdapter();

                dbcon.Open();

                dbcmd = dbpf.CreateCommand();
                dbcmd.CommandType = CommandType.Text;
                dbcmd.CommandText = sCommand;

                dbcmd.Connection = dbcon;

                dbda = dbpf.CreateDataAdapter();
                // AddWithKey makes Fill load primary key and constraint information into the table
                // along with the rows.
                dbda.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                dbda.SelectCommand = dbcmd;
                // Filled rows start Unchanged, so only later edits count as changes.
                dbda.AcceptChangesDuringFill = true;
                dbda.AcceptChangesDuringUpdate = true;

                // The builder derives insert, update and delete commands from SelectCommand. If
                // any of them cannot be generated, the catch below swallows the exception and
                // marks the result read-only; the flag is reset on every call.
                dbcmdb = dbpf.CreateCommandBuilder();
                dbcmdb.DataAdapter = dbda;
                try
                {

                    dbda.InsertCommand = dbcmdb.GetInsertCommand(true);
                    dbda.UpdateCommand = dbcmdb.GetUpdateCommand(true);
                    dbda.DeleteCommand = dbcmdb.GetDeleteCommand(true);

                    readOnly = false;
                }
                catch
                {
                    readOnly = true;
                }

                // llena el dataset

                loDt = new DataTable();
                dbda.Fill(loDt);
                // The culture is applied after Fill. It governs string comparison, sorting and
                // expressions on Dt; false ignores user overrides of the culture.
                System.Globalization.CultureInfo myCIintl = new System.Globalization.CultureInfo("es-AR", false);
                loDt.Locale = myCIintl;

                try
                {
                    // A schema failure is ignored because the rows are already loaded.
                    dbda.FillSchema(loDt, SchemaType.Source);
                }
                catch { }

                // The command runs a second time here only to read its column schema. Anything
                // sCommand does beyond selecting also happens again, after the builder has already
                // queried the server for schema.
                dbdr = dbcmd.ExecuteReader();

                schemaTable = dbdr.GetSchemaTable();
                foreach (DataRow myField in schemaTable.Rows)
                {
                    try
                    {
                        Hashtable Datos = new Hashtable();
                        foreach (DataColumn myProperty in schemaTable.Columns)
                        {
                            // Keys are the schema table's column names upper-cased, such as
                            // ALLOWDBNULL, and values are their text, such as "True". A duplicate
                            // key throws and that field is skipped.
                            Datos.Add(myProperty.ColumnName.ToUpper(), myField[myProperty].ToString());
                        }
                        // Esquema is never cleared, so fields from earlier queries stay. A
                        // repeated column name overwrites the previous entry.
                        Esquema[myField["ColumnName"].ToString().ToUpper()] = Datos;
                    }
                    catch
                    { }
                }
                dbdr.Close();

                foreach (DataColumn loPropiedad in loDt.Columns)
                {
                    // ObtenerPropiedad lower-cases "True" to "true". This loop only relaxes
                    // AllowDBNull; a missing schema entry returns null and leaves the column as
                    // FillSchema set it.
                    if (ObtenerPropiedad(loPropiedad.ColumnName, "AllowDBNull") == "true")
                    {
                        loDt.Columns[loPropiedad.ColumnName].AllowDBNull = true;
                    }
                }

                dbcon.Close();
                lRetorno = true;
            }
            catch (SqlException e)
            {
                Error = e.Message;
                // On failure Dt is null, not an empty table, and Error holds the message without
                // the "Error:" prefix.
                loDt = null;
                lRetorno = false;
            }
            catch (Exception e)
            {
                Error = e.Message;
                loDt = null;
                lRetorno = false;
            }
            finally
            {
                // la conexion (y con ella el lector) se cierra tambien cuando la consulta falla
                if (dbcon != null) dbcon.Close();
            }
            return (lRetorno);
        }
        /// <summary>
        /// Obtiene una propiedad del esquema de la tabla
        /// </summary>
        /// <param name="cNombreCampo">Nombre del campo</param>
        /// <param name="cNombrePropiedad">Nombre de la propiedad</param>
        public string ObtenerPropiedad(string cNombreCampo, string cNombrePropiedad)
        {
            try
            {
                return (Esquema[cNombreCampo.ToUpper()][cNombrePropiedad.ToUpper()].ToString().ToLower());
            }
            catch { return (null); }
        }
        
        /// <summary>
        /// Conecta con un origen de datos
        /// </summary>
        /// <param name="sDB">Objeto de la base de datos</param>
        public bool Connect(string sDB)
        {
            string sConectionString = "";                // Cadena de Conexion
            sConectionString = ConfigurationManager.ConnectionStrings[sDB].ConnectionString;
            var sProveedor = System.Configuration.ConfigurationManager.ConnectionStrings[sDB].ProviderName;

            
            try
            {
                dbpf = DbProviderFactories.GetFactory(sProveedor);
                dbcon = dbpf.CreateConnection();
                dbcon.ConnectionString = sConectionString;
                dbda = dbpf.CreateDataAdapter();
                dbcon.Open();
            }
            catch (SqlException e)
            {
                Error = e.Message;
                return (false);
            }
            catch (Exception e)
            {
                Error = e.Message;
                return (false);
            }
            return (true);
        }
        /// <summary>
        /// Cierra la conexion con el origen de datos
        /// </summary>
        /// <returns>Devuelve true si la operacion fue exitosa</returns>
        public bool Close()
        {
            try
            {
                dbcon.Close();
            }
            catch (SqlException e)
            {
                Error = e.Message;
                return (false);
            }
            catch (Exception e)
            {
                Error = e.Message;
                return (false);
            }
            return (true);
        }
    }
}
