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

namespace PeldeTra_ws
{
    /// <summary>
    /// Plain data holder for one web customer profile; every member is a public auto-property with
    /// no validation, so any value set by a caller is kept as given.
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
        /// DateTime is a value type, so an unset date reads as DateTime.MinValue rather than null;
        /// the same holds for FechaMod, fechaultimoingreso and FechaCumple.
        /// </summary>
        public DateTime Fecha { get; set; }
        public string Password { get; set; }
        public string Telefono { get; set; }
        public string Localidad { get; set; }
        public int Mac { get; set; }
        /// <summary>
        /// Int32 defaults to 0, so an unset preference reads as 0, as does RecibePromo.
        /// </summary>
        public Int32 RecibeNews { get; set; }
        public Int32 RecibePromo { get; set; }
        public string Fax { get; set; }
        public string calle { get; set; }
        /// <summary>
        /// An unset street number or floor reads as 0, the same as an explicit 0.
        /// </summary>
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
