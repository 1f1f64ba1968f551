/*
 * Collects query and table-name pairs, with an optional database path, in the Consultas list. The
 * constructor creates the list, so adding never meets a null list.
 */
using System.Collections.Generic;

namespace PeldeTra_ws
{
    public class DSConsultas
    {
        public List<cla_consultas> Consultas { get; set; }
        public DSConsultas()
        {
            this.Consultas = new List<cla_consultas>();
        }

        public virtual bool AddConsulta(string sConsulta, string sTabla)
        {
            try
            {
                var scon = new cla_consultas();
                scon.sConsulta = sConsulta;
                scon.sTable = sTabla;
                this.Consultas.Add(scon);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same as the two-argument form, but also sets sPath_db, which the other form leaves null.
        /// Neither form checks for duplicates.
        /// </summary>
        public virtual bool AddConsulta(string sConsulta, string sTabla, string sPath_db)
        {
            try
            {
                var scon = new cla_consultas();
                scon.sConsulta = sConsulta;
                scon.sTable = sTabla;
                scon.sPath_db = sPath_db;
                this.Consultas.Add(scon);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    public class cla_consultas
    {
        public string sConsulta { get; set; }

        public string sTable { get; set; }

        public string sPath_db { get; set; }
    }
}
