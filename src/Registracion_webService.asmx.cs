/*
 * Exposes SOAP web methods for running database queries and commands and for working with an Email
 * Manager mailing list. Consultar loads every requested query into its own DataTable through
 * Conexion, gathers them in one DataSet and converts that into DSTablas; Ejecutar runs a single
 * altering statement. Each mailing-list method opens an API_V1_ through Abrir_API, makes one call,
 * closes the API and then rethrows any error the API stored. ClienteWeb only holds a web client's
 * profile values.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net.Mime;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Data;

namespace PeldeTra_ws
{
    /// <summary>
    /// Servicio web: consultas y comandos sobre la base de datos, y la lista de correo de Email Manager
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    public class Registracion_webService : System.Web.Services.WebService
    {
        /// <summary>
        /// Ejecuta cada consulta y devuelve sus filas en las listas tipadas de DSTablas
        /// </summary>
        [WebMethod]
        public DSTablas Consultar(DSConsultas oConsultas)
        {
            // Holds the tables from every query so they can be converted together once the loop
            // ends.
            DataSet oDs = new DataSet();
            // Queries run one after another in list order, so a failure stops the ones after it.
            foreach (cla_consultas oConsulta in oConsultas.Consultas)
            {
                // A new Conexion for each query keeps one query's Dt and Error from carrying into
                // the next.
                Conexion oConexion = new Conexion();
                if (!oConexion.Generar_DataTable(oConsulta.sPath_db, oConsulta.sTable, oConsulta.sConsulta))
                {
                    // A failing query aborts the whole request, and the tables already loaded are
                    // dropped rather than returned in part.
                    throw new Exception(oConexion.Error);
                }
                // Naming the table after sTable is what identifies each result; if two queries
                // share the same sTable, Tables.Add throws DuplicateNameException on the second
                // one.
                oConexion.Dt.TableName = oConsulta.sTable;
                oDs.Tables.Add(oConexion.Dt);
            }
            // The conversion to DSTablas happens only after every query has succeeded.
            return Convert_DS.ConvertToDsTablas(oDs);
        }

        /// <summary>
        /// Ejecuta una sentencia de alteracion: Insert, Update, Delete
        /// </summary>
        [WebMethod]
        public bool Ejecutar(string sDB, string sCommand)
        {
            Conexion oConexion = new Conexion();
            // Errors are reported through the Error text and not through the return value, so a
            // false result is turned into an exception here.
            if (!oConexion.ejecutar(sDB, sCommand))
            {
                throw new Exception(oConexion.Error);
            }
            // Callers only ever see true, because every failure leaves through the exception
            // above.
            return true;
        }

        //************************ Lista de correo de Email Manager *****************************
        private API_V1_ Abrir_API()
        {
            // Shared by every mailing-list method, so each web call gets its own API_V1_ that must
            // be opened before use.
            API_V1_ oApi = new API_V1_();
            if (!oApi.Open())
            {
                // Error holds an exception object, so a failed Open reaches the SOAP caller as
                // that exception and no unopened API is handed back.
                throw oApi.Error;
            }
            return oApi;
        }

        [WebMethod]
        public DataTable exceptions(string language)
        {
            API_V1_ oApi = Abrir_API();
            DataTable oDt = oApi.exceptions(language);
            // Close runs before the Error check, so an error stored by the call still leaves the
            // API closed before it is rethrown.
            oApi.Close();
            // The API records failures in Error and does not throw them itself, so without this
            // check a failed call would come back as an ordinary result.
            if (oApi.Error != null)
            {
                throw oApi.Error;
            }
            return oDt;
        }

        [WebMethod]
        public bool contactBatchCreate(string metadata, bool check, bool update, bool info)
        {
            API_V1_ oApi = Abrir_API();
            // The four flags are passed to the API unchanged.
            bool lRetorno = oApi.contactBatchCreate(metadata, check, update, info);
            oApi.Close();
            if (oApi.Error != null)
            {
                throw oApi.Error;
            }
            return lRetorno;
        }

        [WebMethod]
        public int contactCount()
        {
            API_V1_ oApi = Abrir_API();
            // The count is only returned once Close and the Error check have passed.
            int iCantidad = oApi.contactCount();
            oApi.Close();
            if (oApi.Error != null)
            {
                throw oApi.Error;
            }
            return iCantidad;
        }

        [WebMethod]
        public bool contacts(DateTime date_begin, DateTime date_end, string email, string order, int begin, int limit)
        {
            API_V1_ oApi = Abrir_API();
            // begin and limit are forwarded unchanged, with no range check here.
            bool lRetorno = oApi.contacts(date_begin, date_end, email, order, begin, limit);
            oApi.Close();
            if (oApi.Error != null)
            {
                throw oApi.Error;
            }
            return lRetorno;
        }

        [WebMethod]
        public bool contactUpdate(int cid, string name, string email, bool gender, DateTime date_birth)
        {
            API_V1_ oApi = Abrir_API();
            // The contact is identified by cid, and the other arguments are forwarded unchanged.
            bool lRetorno = oApi.contactUpdate(cid, name, email, gender, date_birth);
            oApi.Close();
            if (oApi.Error != null)
            {
                throw oApi.Error;
            }
            return lRetorno;
        }

        [WebMethod]
        public bool Groups(int group_id)
        {
            API_V1_ oApi = Abrir_API();
            // The same open, call, close and check sequence as the other list methods, applied to
            // a single group_id.
            bool lRetorno = oApi.Groups(group_id);
            oApi.Close();
            if (oApi.Error != null)
            {
                throw oApi.Error;
            }
            return lRetorno;
        }
    }

    /// <summary>
    /// Datos del perfil de un cliente web
    /// </summary>
    public class ClienteWeb
    {
        public int UserID { get; set; }
        public string Apellido { get; set; }
        public string Nombre { get; set; }
        public string Empresa { get; set; }
        public string Cargo { get; set; }
        public string Rubro { get; set; }
        public string Subrubro { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public string Pais { get; set; }
        public string Comentarios { get; set; }
        public string Direccion { get; set; }
        /// <summary>
        /// The DateTime properties are not nullable, so a value that is never set reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Fecha { get; set; }
        public string Password { get; set; }
        public string Telefono { get; set; }
        public string Localidad { get; set; }
        public int Mac { get; set; }
        public Int32 RecibeNews { get; set; }
        public Int32 RecibePromo { get; set; }
        public string Fax { get; set; }
        public string calle { get; set; }
        public Int32 numero { get; set; }
        public Int32 piso { get; set; }
        public string dpto { get; set; }
        public string barrio { get; set; }
        public string provincia { get; set; }
        public string mail_laboral { get; set; }
        public DateTime FechaMod { get; set; }
        public string LetraMod { get; set; }
        public string codRubro { get; set; }
        public string codSubRubro { get; set; }
        public string codCargo { get; set; }
        public string codPais { get; set; }
        public DateTime fechaultimoingreso { get; set; }
        public string cdni { get; set; }
        public string ctwitter { get; set; }
        public string redsocial1 { get; set; }
        public string cmail_usuario_web { get; set; }
        public DateTime FechaCumple { get; set; }
        public string nacionalidad { get; set; }
        public string cp { get; set; }
    }
}
