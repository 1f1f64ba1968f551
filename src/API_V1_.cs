/*
 * Wraps a remote HTTP mailing-list API that answers in XML: each public method builds a GET URL,
 * downloads the reply with WebClient, and loads it into a DataSet whose tables are named after the
 * XML elements. Open must run first, because it logs in and stores the session key in apikey,
 * which every later request appends through URL_metodo. Close ends that session. The other methods
 * query groups, contacts and error messages, or create and update contacts. Failures are not
 * thrown to the caller: they come back as false, null or -1, with details left in the public Error
 * field and, for API-reported errors, in Ecentry_error.
 */
using System;
using System.Data;
using System.Configuration;
using System.IO;
using System.Net;

/// <summary>
/// Summary description for API_V1_
/// </summary>

namespace PeldeTra_ws
{
    /// <summary>
    /// One instance holds one session. apikey and estado are shared by all methods, so a single
    /// instance should not be used from several threads at once.
    /// </summary>
    public class API_V1_
    {
        //******************************* Info del cliente *********************************
        private string Dominio
        {
            // Dominio, Usuario and Password are read from AppSettings on every access and are not
            // cached. A missing key gives null, and Trim then throws NullReferenceException, which
            // is only caught where the caller of the property catches it, as Open does.
            get
            { return System.Configuration.ConfigurationManager.AppSettings.Get("Dominio").Trim(); }
        }

        private string Usuario
        {
            get
            { return System.Configuration.ConfigurationManager.AppSettings["Usuario"].Trim(); }
        }

        private string Password
        {
            get
            { return System.Configuration.ConfigurationManager.AppSettings["Password"].Trim(); }
        }

        private string ID_Lista
        {
            // If the "ID_Lista" setting is missing, Trim on null throws, and the catch returns the
            // built-in default list id instead. This property supplies the group_id used by
            // contactBatchCreate and contactUpdate.
            get{ try { return System.Configuration.ConfigurationManager.AppSettings["ID_Lista"].Trim(); } catch { return "36";} }
        }

        //*************************** Declaracion de Funciones **************************
        const string URL_metodo = "http://api.emailmanager.com/1.0/?apikey=";

        enum State
        {
            Desconectado = 0,
            Conectado = 1
        }

        /// <summary>
        /// Holds the most recent failure set by any method. It is overwritten on failure, but it is
        /// reset to null only on a few paths, so a stale value can remain after a later call
        /// succeeds.
        /// </summary>
        public Exception Error;
        private string sRto = string.Empty;
        /// <summary>
        /// Not initialised, so it starts at the enum default 0, which is Desconectado. Only Open
        /// sets it to Conectado, and Close does nothing unless it is Conectado.
        /// </summary>
        private State estado;
        /// <summary>
        /// Session key returned by a successful login. It stays empty until Open succeeds, and it
        /// is cleared on login errors and after a confirmed logout.
        /// </summary>
        private string apikey = string.Empty;
        DataTable dt_exception = new DataTable();
        /// <summary>
        /// Holds an API-reported error as "code  -  description", or in contactBatchCreate as
        /// "metadata  -  info".
        /// </summary>
        public string Ecentry_error = string.Empty;
        
        public API_V1_()
        {
        }

        //**************************** Autentificacion *****************************
        public bool Open()
        {
            // Every failure here, including a missing setting, a network error or XML that cannot
            // be parsed, ends in the catch below. Open therefore never throws and reports problems
            // only through its return value and Error.
            try
            {
                //iniciar secion en la API de ecentry
                string oMetodoURL = "http://api.emailmanager.com/1.0/?method=authentLogin&domain=" + WebUtility.UrlEncode(Dominio) + "&username=" + WebUtility.UrlEncode(Usuario) + "&password=" + WebUtility.UrlEncode(Password);

                string sOpen = string.Empty;

                //Leer el XML Retornado
                using (WebClient webclient = new WebClient())
                {
                    // DownloadString blocks until the whole reply arrives. A connection or HTTP
                    // error raises WebException, which the outer catch handles.
                    sOpen = webclient.DownloadString(oMetodoURL);
                }

                //Trasformar y limpiar el XML en C#
                DataSet dschange = new DataSet();
                StringReader reader = new StringReader(sOpen);
                // With XmlReadMode.Auto the schema is inferred from the XML itself, so each
                // repeated element becomes a table named after that element. A reply containing
                // <error> therefore yields Tables["error"], while a reply without it leaves that
                // lookup null.
                dschange.ReadXml(reader, XmlReadMode.Auto);

                //Comprobamos si existe error en la transaccion
                if (dschange.Tables["error"] != null)
                {
                    apikey = string.Empty;
                    // ItemArray[0] and ItemArray[1] rely on the column order of the inferred error
                    // table: code first, then description. For example, a reply
                    // <error><code>X</code><description>Y</description></error> produces the
                    // message " Código : X ... Descripción : Y".
                    Error = new Exception(" Error de Autentificacion. \n\n Codigo : " + dschange.Tables["error"].Rows[0].ItemArray[0].ToString() + " \n\n Descripción : " + dschange.Tables["error"].Rows[0].ItemArray[1].ToString());
                    return false;
                }
                else
                {
                    //Cuando todo esta correcto.
                    estado = State.Conectado;
                    // The key is taken from the first column of the first "authent" row. If that
                    // table is absent, the NullReferenceException lands in the catch below and the
                    // login counts as failed.
                    apikey = dschange.Tables["authent"].Rows[0].ItemArray[0].ToString();
                }
            }
            catch (Exception e)
            {
                //Evitar error de inicio, error de conexion a internet
                estado = State.Desconectado;
                apikey = string.Empty;
                Error = e;
                return false;
            }

            return true;
        }

        //Cerrar dession con la API en ECENTRY
        public bool Close()
        {
            //Comprobacion si existe apikey, si existe hay sesion
            if (estado == State.Conectado)
            {
                // There is no try/catch in Close, so network or parsing exceptions propagate to
                // the caller instead of being stored in Error.
                string oMetodoURL = "http://api.emailmanager.com/1.0/?method=authentLogout&apikey=" + apikey;
                string sClose = string.Empty;

                using (WebClient webclient = new WebClient())
                {
                    sClose = webclient.DownloadString(oMetodoURL);
                }
                

                //Trasforma al formato XML
                DataSet dschange = new DataSet();
                StringReader reader = new StringReader(sClose);
                dschange.ReadXml(reader, XmlReadMode.Auto);

                //Comprobar errores
                if (dschange.Tables["error"] != null)
                {
                    apikey = string.Empty;
                    Error = new Exception(" Error de Autentificacion. \n\n Codigo : " + dschange.Tables["error"].Rows[0].ItemArray[0].ToString() + " \n\n Descripción : " + dschange.Tables["error"].Rows[0].ItemArray[1].ToString());
                    return false;
                }
                else{
                    //Si todo va bien se cierra la sesion
                    if (dschange.Tables["authent"] != null)
                    {
                        // Only the exact lowercase text "true" counts as a confirmed logout. Any
                        // other value keeps estado as Conectado and keeps apikey, yet the method
                        // still falls through to return true.
                        if ("true" == dschange.Tables["authent"].Rows[0].ItemArray[0].ToString())
                        {                            
                            estado = State.Desconectado;
                            apikey = string.Empty;
                        }
                    }
                }
            }
            // Also reached when no session was open, so calling Close twice is harmless and
            // returns true both times.
            return true;
        }

        /// <summary>
        /// Capturar todas las excepciones de apiecentry que nosotros hayamos realizado.
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public DataTable exceptions(string language)
        {
            try
            {
                //Creacion para xml
                string msjXML = string.Empty;
                // language is appended without URL encoding, and the reply format is forced to XML
                // so that it can go through ReadXml.
                string oMetodoURL = URL_metodo + apikey + "&method=exceptions&language=" + language + "&output=xml";

                //Leer el XML desde una URL
                using (WebClient webclient = new WebClient())
                {
                    msjXML = webclient.DownloadString(oMetodoURL);
                }
                
                //Quitar las etiquetas de inicio y limpia los datos
                DataSet dschange = new DataSet();                
                StringReader reader = new StringReader(msjXML);
                dschange.ReadXml(reader, XmlReadMode.Auto);

                //Cambiar caracteres que no aparecen bien, porque en dataset no es capaz de aceptar.
                foreach (DataRow oRowXML in dschange.Tables["exception"].Rows)
                {
                    // These replacements turn two-character sequences, which appear when UTF-8
                    // Spanish accented letters are read as single-byte text, back into the
                    // intended letters. Each Replace rereads the cell, so the six fixes are
                    // applied cumulatively to the same message.
                    oRowXML["message"] = oRowXML["message"].ToString().Replace("Ã¡", "á");
                    oRowXML["message"] = oRowXML["message"].ToString().Replace("Ã©", "é");
                    oRowXML["message"] = oRowXML["message"].ToString().Replace("Ã\u00AD", "í");
                    oRowXML["message"] = oRowXML["message"].ToString().Replace("Ã³", "ó");
                    oRowXML["message"] = oRowXML["message"].ToString().Replace("Ãº", "ú");
                    oRowXML["message"] = oRowXML["message"].ToString().Replace("Ã±", "ñ");
                }

                //Retornar datos
                return dschange.Tables["exception"];
            }
            catch (Exception e)
            {
                Error = e;
                return null;
            }
        }

        /// <summary>
        /// listado de grupos, par actualizar lista de contactos
        /// </summary>
        /// <param name="group_id">id de la lista</param>
        /// <returns></returns>
        public bool Groups(int group_id)
        {
            try
            {
                
                string msjXML = string.Empty;
                // The folder id, an empty order and paging from row 0 with a limit of 100 are
                // fixed. Only group_id varies, and it is sent as parent_id.
                string oMetodoURL = URL_metodo + apikey + "&method=groups&folder_id=111&parent_id=" + group_id + "&order=''&begin=0&limit=100";//http://api.emailmanager.com/1.0/?method=groups&folder_id=folder_id&parent_id=parent_id&order=order&begin=begin&limit=limit

                using (WebClient webclient = new WebClient())
                {
                    msjXML = webclient.DownloadString(oMetodoURL);
                }

                //Limpiar XML
                DataSet dschange = new DataSet();
                StringReader reader = new StringReader(msjXML);
                dschange.ReadXml(reader, XmlReadMode.Auto);

                //Evita errores
                if (dschange.Tables["error"] != null)
                {
                    // Any part of the reply other than the error table is not read, so a true
                    // result only means the API did not report an error.
                    Ecentry_error = dschange.Tables["error"].Rows[0].ItemArray[0].ToString() + "  -  " + dschange.Tables["error"].Rows[0].ItemArray[1].ToString();
                    Error = new Exception(Ecentry_error);
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Error = e;
                return false;
            }
        }

        //************************ Funcion definitiva para crear un contacto masivo *****************
        public bool contactBatchCreate(string metadata, bool check, bool update, bool info)
        {
            try
            {
                //Creacion de Variables y conexion
                DataTable dtv = new DataTable();
                string msjXML = string.Empty;
                // bool.ToString() gives "True" or "False", so ToLower turns these into the
                // lowercase "true" and "false" sent in the query. metadata is URL-encoded because
                // it can contain addresses and separators.
                string oMetodoURL = URL_metodo + apikey + "&method=contactBatchCreate&group_id=" + ID_Lista + "&metadata=" + WebUtility.UrlEncode(metadata) + "&check=" + check.ToString().ToLower() + "&update=" + update.ToString().ToLower() + "&info=" + info.ToString().ToLower();                              

                //Respuesta desde la URL traiendo XML 
                using (WebClient webclient = new WebClient())
                {
                    msjXML = webclient.DownloadString(oMetodoURL);
                }
             
                //Quitar las etiquetas de inicio y limpia los datos
                DataSet dschange = new DataSet();
                StringReader reader = new StringReader(msjXML);
                dschange.ReadXml(reader, XmlReadMode.Auto);

                // verificar si viene con un error la respuesta mi estos parametros <contact><metadata>correo</metadata><create>true</create><update></update><info></info></contact>

                try
                {
                    //Evitar errores
                    if (dschange.Tables["error"] != null)
                    {
                        dtv = dschange.Tables["error"];
                        Ecentry_error = dtv.Rows[0].ItemArray[0].ToString() + "  -  " + dtv.Rows[0].ItemArray[1].ToString();
                        Error = new Exception(Ecentry_error);
                        return false;
                    }
                    else
                    {
                        dtv = dschange.Tables["contact"];
                        // Only the first contact row is checked. For example, a reply of
                        // <contact><metadata>a@b</metadata><create>false</create><info>dup</info></contact>
                        // fails with Ecentry_error "a@b  -  dup".
                        if (dtv.Rows[0]["create"].ToString().Trim() != "true")
                        {
                            Ecentry_error = dtv.Rows[0]["metadata"].ToString() + "  -  " + dtv.Rows[0]["info"].ToString();
                            Error = new Exception(Ecentry_error);
                            return false;
                        }                        
                    }                    
                }
                catch (Exception e)
                {
                    // respuesta sin la tabla contact o sin filas: no consta que se hayan creado
                    Error = e;
                    return false;
                }

                // Error is cleared only on this success path, so after a true result the caller
                // sees no leftover failure.
                Error = null;
                return true;
            }
            catch (Exception e)
            {
                Error = e;
                return false;
            }
        }
        
        //***************** Muestra el listados de contactos *****************************
        public bool contacts(DateTime date_begin, DateTime date_end, string email, string order, int begin, int limit)
        {
            try
            {
                //Ver contactos

                DataTable dtv = new DataTable();
                string msjXML = string.Empty;
                // Dates are sent as yyyy-MM-dd, and only the date part is used. begin and limit
                // are passed as given, for paging through the results.
                string oMetodoURL = URL_metodo + apikey + "&method=contacts&date_begin=" + date_begin.ToString("yyyy-MM-dd") + "&date_end=" + date_end.ToString("yyyy-MM-dd") + "&email=" + WebUtility.UrlEncode(email) + "&order=" + WebUtility.UrlEncode(order) + "&begin=" + begin + "&limit=" + limit;

                //Respuesta desde la URL traiendo XML 
                using (WebClient webclient = new WebClient())
                {
                    msjXML = webclient.DownloadString(oMetodoURL);
                }

                //Trasformar XML
                DataSet dschange = new DataSet();
                StringReader reader = new StringReader(msjXML);
                dschange.ReadXml(reader, XmlReadMode.Auto);

                try
                {
                    //Evita errores
                    if (dschange.Tables["error"] != null)
                    {
                        dtv = dschange.Tables["error"];
                        Ecentry_error = dtv.Rows[0].ItemArray[0].ToString() + "  -  " + dtv.Rows[0].ItemArray[1].ToString();
                        Error = new Exception(Ecentry_error);
                        return false;
                    }
                    else
                    {
                        dtv = dschange.Tables["contact"];                        
                        string lbl_contador = dtv.Rows[0].ItemArray[0].ToString().Trim();

                        // The converted number is not used afterwards. The conversion only
                        // confirms that the first column of the first contact row is numeric;
                        // otherwise Convert throws and the empty catch below swallows it.
                        int count = Convert.ToInt32(lbl_contador);
                        return true;
                    }
                }
                catch
                {
                }

                // Reached only after the inner catch swallowed a parsing problem. The result is
                // false with Error null, which distinguishes it from API and network failures,
                // where Error is set.
                Error = null;
                return false;
            }
            catch (Exception e)
            {
                Error = e;
                return false;
            }
        }

        //************************** Cuenta la cantidad de contactos que se tienen ***************************
        public int contactCount()
        {
            try
            {
                //Ver contactos

                DataTable dtv = new DataTable();
                string msjXML = string.Empty;
                // Takes no parameters apart from the session key. The count is read from the first
                // column of the first "contact" row.
                string oMetodoURL = URL_metodo + apikey + "&method=contactCount";//http://api.emailmanager.com/1.0/?method=contactCount

                using (WebClient webclient = new WebClient())
                {
                    msjXML = webclient.DownloadString(oMetodoURL);
                }

                DataSet dschange = new DataSet();
                StringReader reader = new StringReader(msjXML);
                dschange.ReadXml(reader, XmlReadMode.Auto);

                try
                {
                    //Evita errores
                    if (dschange.Tables["error"] != null)
                    {
                        dtv = dschange.Tables["error"];
                        Ecentry_error = dtv.Rows[0].ItemArray[0].ToString() + "  -  " + dtv.Rows[0].ItemArray[1].ToString();
                        Error = new Exception(Ecentry_error);
                        // -1 is the failure sentinel for every error path, because a valid count
                        // is never negative. For example, a contact value of " 250 " is trimmed
                        // and returned as 250.
                        return -1;
                    }
                    else
                    {
                        dtv = dschange.Tables["contact"];
                        string lbl_contador = dtv.Rows[0].ItemArray[0].ToString().Trim();

                        int count = Convert.ToInt32(lbl_contador);
                        return count;
                    }
                }
                catch (Exception e)
                {
                    Error = e;
                    return -1;
                }

                Error = null;
                return -1;
            }
            catch (Exception e)
            {
                Error = e;
                return -1;
            }
        }
        
        //************************ Codigo de actualizar contacto **********************************
        /// <summary>
        /// Actualizar los datos de un contacto 
        /// </summary>
        /// <param name="cid">id del contacto a actualizar</param>
        /// <param name="name">nombre del contacto</param>
        /// <param name="email">correo del contacto</param>
        /// <param name="gender">Si es masculino o femenino</param>
        /// <param name="date_birth">fecha de nacimiento</param>
        /// <returns></returns>
        public bool contactUpdate(int cid, string name, string email, bool gender, DateTime date_birth)
        {
            try
            {
                //Ver contactos

                DataTable dtv = new DataTable();
                string msjXML = string.Empty;
                // gender is appended as bool.ToString(), so it is sent as "True" or "False", not
                // lowercased as in contactBatchCreate. The contact is placed in the ID_Lista
                // group.
                string oMetodoURL = URL_metodo + apikey + "&method=contactUpdate&cid=" + cid + "&group_id=" + ID_Lista + "&name=" + WebUtility.UrlEncode(name) + "&email=" + WebUtility.UrlEncode(email) + "&gender=" + gender + "&birth_date=" + date_birth.ToString("yyyy-MM-dd");
                //http://api.emailmanager.com/1.0/?method=contactUpdate&cid=cid&group_id=group_id&name=name&email=email&gender=mixed&metadata=metadata&birth_date=birth_date&anniversary_date=anniversary_date&phone=phone&cellular=cellular&zipcode=zipcode&address=address&url=url&other=other

                using (WebClient webclient = new WebClient())
                {
                    msjXML = webclient.DownloadString(oMetodoURL);
                }

                DataSet dschange = new DataSet();
                StringReader reader = new StringReader(msjXML);
                dschange.ReadXml(reader, XmlReadMode.Auto);

                try
                {
                    //Evita errores
                    if (dschange.Tables["error"] != null)
                    {
                        dtv = dschange.Tables["error"];
                        Ecentry_error = dtv.Rows[0].ItemArray[0].ToString() + "  -  " + dtv.Rows[0].ItemArray[1].ToString();
                        Error = new Exception(Ecentry_error);
                        return false;
                    }
                    else
                    {
                        dtv = dschange.Tables["contact"];
                        string lbl_contador = dtv.Rows[0].ItemArray[0].ToString().Trim();

                        // As in contacts, the conversion is used only as a check that the reply's
                        // first field is numeric. The converted value is not used.
                        int count = Convert.ToInt32(lbl_contador);                        
                        return true;
                    }
                }
                catch
                {
                }

                // false with Error null means the reply had no error table but did not hold a
                // numeric first contact field either.
                Error = null;
                return false;
            }
            catch (Exception e)
            {
                Error = e;
                return false;
            }
        }
    }
}
