/*
 * Holds the typed row lists that Convert_DS exchanges with DataTables, one list per supported
 * table, together with the row classes m_clientes and parametros. Convert_DS fills each list from
 * the table of the same name and reads it back in ConvertToDataTable. Obtener_Tabla offers callers
 * the same name-based choice, returned as an untyped object. The row classes carry no logic;
 * reflection maps each property to the column with the identical name, so their names and types
 * are the contract with the source tables.
 */
using System;
using System.Collections.Generic;

namespace PeldeTra_ws
{
    public class DSTablas
    {
        /// <summary>
        /// Neither this nor Lis_Tablas is filled by Convert_DS.ConvertToDsTablas; both stay null
        /// unless a caller sets them.
        /// </summary>
        public string sPath_db { get; set; }

        public List<string> Lis_Tablas { get; set; }

        /// <summary>
        /// Filled by Convert_DS from a table named m_clientes and read back by ConvertToDataTable.
        /// It stays null when the source DataSet had no such table; Tparametros works the same way
        /// for parametros.
        /// </summary>
        public List<m_clientes> Tm_clientes { get;set; }
        public List<parametros> Tparametros { get;set; }
        /// <summary>
        /// The name is lowercased, so case does not matter, but it is not trimmed. An unknown name
        /// returns null instead of throwing, while a null name throws. The caller receives the list
        /// as an object and must cast it to the matching list type.
        /// </summary>
        public object Obtener_Tabla(string _tabla)
        {
            switch (_tabla.ToLower())
            {
                case "m_clientes":
                    return Tm_clientes;
                case "parametros":
                    return Tparametros;
                default:
                    return null;                    
            }
        }

    }

    /// <summary>
    /// Represents one client row. Each property's name and type must match a column: CreateItem
    /// assigns values by exact name, and ToDataTable rebuilds the columns from these properties
    /// with their declared types. Adding, renaming or retyping a property therefore changes both
    /// directions.
    /// </summary>
    public class m_clientes
    {		
		/// <summary>
		/// Non-nullable value properties such as this one cannot hold a null cell, so CreateItem
		/// stores their default instead, 0 here. Writing back then produces 0, not DBNull.
		/// </summary>
		public int cli_icodigo { get; set; }
		public int cli_iasociado { get; set; }
		public string  cli_capellido { get; set; }
		public string  cli_cnombre { get; set; }
		public string  cli_ccargo { get; set; }
		public string  cli_cempresa { get; set; }
		public string  cli_ctitulo { get; set; }
		public string  cli_ccalle { get; set; }
		public int cli_inumero { get; set; }
		public string  cli_npiso { get; set; }
		public string  cli_cdepartamento { get; set; }
		public string  cli_cpais { get; set; }
		public string  cli_ctelefono { get; set; }
		public string  cli_clocalidad { get; set; }
		public string  cli_ccodigo_postal { get; set; }
		public string  cli_cfax { get; set; }
		/// <summary>
		/// Decimal properties need decimal cells. A cell of another numeric type, such as a double,
		/// fails assignment, and because the property is not a string it ends in the conversion
		/// exception.
		/// </summary>
		public decimal cli_niva { get; set; }
		public decimal cli_ncuit { get; set; }
		public string  cli_cfuente { get; set; }
		/// <summary>
		/// Only a DateTime cell can be assigned here; a null cell becomes DateTime.MinValue. Any
		/// other cell type ends in the conversion exception, because the date-to-text fallback
		/// applies only to string properties.
		/// </summary>
		public DateTime cli_dalta { get; set; }
		public DateTime cli_dultimo_remito { get; set; }
		public decimal cli_ysaldo_ctact { get; set; }
		public string  cli_cprovincia { get; set; }
		public decimal cli_nlunes { get; set; }
		public decimal cli_nmartes { get; set; }
		public decimal cli_nmiercoles { get; set; }
		public decimal cli_njueves { get; set; }
		public decimal cli_nviernes { get; set; }
		public decimal cli_nsabado { get; set; }
		public decimal cli_ndomingo { get; set; }
		public string  cli_clegal { get; set; }
		public string  cli_chorario { get; set; }
		public decimal cli_ncomision { get; set; }
		public string  cli_ccomputadora { get; set; }
		public string  cli_cmail_forzado { get; set; }
		public string  cli_cinternet_mail { get; set; }
		public string  cli_cinternet_http { get; set; }
		public DateTime cli_dnacimiento { get; set; }
		public DateTime cli_demision_tarjeta { get; set; }
		public DateTime cli_dvencimiento_tarjeta { get; set; }
		public string  cli_mcomentario { get; set; }
		public string  cli_ccalle_envios { get; set; }
		public int cli_inumero_envios { get; set; }
		public string  cli_npiso_envios { get; set; }
		public string  cli_cdepartamento_envios { get; set; }
		public string  cli_clocalidad_envios { get; set; }
		public string  cli_ccodigo_postal_envios { get; set; }
		public string  cli_cprovincia_envios { get; set; }
		public string  cli_cpais_envios { get; set; }
		public string  cli_ccelular { get; set; }
		public DateTime cli_dultima_factura { get; set; }
		public DateTime cli_dultimo_envio { get; set; }
		public DateTime cli_dproximo_llamado { get; set; }
		public string  cli_mmotivo { get; set; }
		public string  cli_ccondicion_venta { get; set; }
		public string  cli_obs_general { get; set; }
		public string  cli_crubro { get; set; }
		public string  cli_csubrubro { get; set; }
		public string  cli_ctamanio_empresa { get; set; }
		public string  cli_carea { get; set; }
		public string  cli_cbarrio { get; set; }
		public string  cli_cbarrio_envios { get; set; }
		public string  cli_cfantasia { get; set; }
		public string  cli_ccumplimiento_pago { get; set; }
		public string  cli_crestriccion_venta { get; set; }
		public string  cli_casistente { get; set; }
		public string  cli_cgrupo_afinidad { get; set; }
		public string  cli_ctipo_cliente { get; set; }
		public string  cli_cradio_llamada { get; set; }
		public string  cli_ctitular_radio_llamada { get; set; }
		public string  cli_cagencia { get; set; }
		public string  cli_cproductos { get; set; }
		public DateTime cli_dprimera_suscripcion { get; set; }
		public string  cli_ccontacto_proveedor { get; set; }
		public string  cli_ccargo_contacto { get; set; }
		public string  cli_cvendedor { get; set; }
		public string  cli_cinicia_relacion { get; set; }
		public string  cli_cresponsable_de_cuenta { get; set; }
		public decimal cli_nempresa_suscripta { get; set; }
		public decimal cli_nsuscriptor { get; set; }
		public decimal cli_nanunciante { get; set; }
		public decimal cli_nrepresentante { get; set; }
		public string  cli_ccuit_internacional { get; set; }
		public string  cli_cmail_proveedor { get; set; }
		public string  cli_ctelefono_proveedor { get; set; }
		public string  cli_cfax_proveedor { get; set; }
		public decimal cli_nanunciante_historico { get; set; }
		public string  cli_crepresentante { get; set; }
		public decimal cli_npersona_decisoria { get; set; }
		public string  cli_cinternet_mail2 { get; set; }
		public string  cli_cmail_personal { get; set; }
		public string  cli_cmail_asistente { get; set; }
		public string  cli_cusuario_alta { get; set; }
		public string  cli_cusuario_modif { get; set; }
		public DateTime cli_dmodif { get; set; }
		public int cli_iid_web { get; set; }
		public decimal cli_nempresa_suscripta_historica { get; set; }
		public decimal cli_nsuscriptor_historico { get; set; }
		public decimal cli_nsuscriptor_obsequio { get; set; }
		public decimal cli_nsuscriptor_obsequio_historico { get; set; }
		public decimal cli_nActivo { get; set; }
		public DateTime cli_dFecha_Nacimiento { get; set; }
		public string  cli_nRedLocal { get; set; }
		public string  cli_nRedInternacional { get; set; }
		public decimal cli_nmail_valido { get; set; }
		public DateTime cli_dverificacion_mail { get; set; }
		public decimal cli_ndesactivado { get; set; }
		public string  cli_ccodigo_rd { get; set; }
		public string  cli_cnacionalidad { get; set; }
		public string  cli_cdni { get; set; }
		public string  cli_cfacebook { get; set; }
		public string  cli_ctwitter { get; set; }
		public string  cli_cskype { get; set; }
		public string  cli_ccalledp { get; set; }
		public int cli_inumerodp { get; set; }
		public int cli_npisodp { get; set; }
		public string  cli_cdepartamentodp { get; set; }
		public string  cli_clocalidaddp { get; set; }
		public string  cli_ccodigo_postaldp { get; set; }
		public string  cli_cbarriodp { get; set; }
		public string  cli_cprovinciadp { get; set; }
		public string  cli_cpaisdp { get; set; }
		public string  cli_chotmail { get; set; }
		public string  cli_cgmail { get; set; }
		public string  cli_cotro { get; set; }
		public string  cli_obs_generaldp { get; set; }
		public string  cli_obs_contacto { get; set; }
		public string  cli_redsocial1 { get; set; }
		public string  cli_redsocial2 { get; set; }
		public string  cli_fotocliente { get; set; }
		public string  cli_cotro2 { get; set; }
		public string  cli_cotro3 { get; set; }
		public string  cli_ctelefono2 { get; set; }
		public DateTime cli_dultimoingreso { get; set; }
		public decimal cli_nrecibe_news { get; set; }
		public decimal cli_nrecibe_promo { get; set; }
		public string  cli_cmail_usuario_web { get; set; }
		public decimal cli_nDuplicado { get; set; }
		public decimal cli_nConModificaciones { get; set; }
		public decimal cli_nprofesion { get; set; }
		public DateTime cli_dmodificacion { get; set; }
        /// <summary>
        /// This is filled only when the source table has a column named rowstate, and otherwise
        /// stays null. ToDataTable still writes it out as a string column named rowstate.
        /// </summary>
        public string rowstate { get; set; }
    }

    /// <summary>
    /// Parameter row, mapped to columns in the same way as m_clientes: by exact property name, with
    /// decimal cells required for the two decimal fields.
    /// </summary>
    public class parametros
    {		
		public string par_ccodigo { get; set; }
		public string  par_cdescripcion { get; set; }
		public decimal par_nnumero { get; set; }
		public string  par_mcomentario { get; set; }
		public decimal par_npermiso { get; set; }
        /// <summary>
        /// Behaves like the rowstate property of m_clientes.
        /// </summary>
        public string rowstate { get; set; }
    }



}
