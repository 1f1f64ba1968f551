/*
 * Tests of the service's contact and message calls, each read against the state left by earlier
 * calls. Every test builds fresh addresses with Nuevo_Email, so contacts kept by the stub from
 * other tests or runs never collide. Counts are compared before and after, and not against fixed
 * totals.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace PeldeTra_ws.Tests
{
    // Corren contra el sustituto de stubs/, que run.sh inicia y el programa alcanza por http_proxy
    public class EmailManagerTests
    {
        private readonly Registracion_webService oServicio = new Registracion_webService();

        private static string Nuevo_Email()
        {
            // The "N" format gives 32 hex digits without hyphens; the .test domain is reserved and
            // never resolves.
            return Guid.NewGuid().ToString("N") + "@peldetra.test";
        }

        [Fact]
        public void contactBatchCreate_suma_los_contactos_a_contactCount()
        {
            // Read first because the stub keeps contacts between tests.
            int iAntes = oServicio.contactCount();

            // Two addresses joined by a comma make one batch; the second argument turns on address
            // checking.
            Assert.True(oServicio.contactBatchCreate(Nuevo_Email() + "," + Nuevo_Email(), true, true, false));

            Assert.Equal(iAntes + 2, oServicio.contactCount());
        }

        [Fact]
        public void contactBatchCreate_comprueba_las_direcciones_solo_con_check_y_falla_sin_contactos_en_la_respuesta()
        {
            // The stub rejects the address only because checking is on.
            Exception oError = Assert.Throws<Exception>(() => oServicio.contactBatchCreate("sin-arroba", true, true, false));
            Assert.Contains("Dirección de correo inválida", oError.Message);

            // sin check el servidor no la comprueba
            Assert.True(oServicio.contactBatchCreate("sin-arroba", false, true, false));

            // una respuesta sin contactos no es un alta
            Assert.ThrowsAny<Exception>(() => oServicio.contactBatchCreate("", true, true, false));
        }

        [Fact]
        public void exceptions_devuelve_los_mensajes_del_idioma_pedido()
        {
            // Takes the message column of every row returned for each language.
            var lEs = oServicio.exceptions("es").Rows.Cast<DataRow>().Select(r => r["message"].ToString()).ToList();
            var lEn = oServicio.exceptions("en").Rows.Cast<DataRow>().Select(r => r["message"].ToString()).ToList();

            Assert.Contains("Método desconocido", lEs);
            Assert.Contains("Unknown method", lEn);
            // Shows the rows are filtered by language and not merged.
            Assert.DoesNotContain("Unknown method", lEs);
        }

        [Fact]
        public void contacts_encuentra_solo_las_direcciones_guardadas()
        {
            // The plus sign checks that the address is searched for unchanged.
            string sEmail = "ana+" + Nuevo_Email();
            Assert.True(oServicio.contactBatchCreate(sEmail, true, true, false));

            // The search spans the last year up to today and returns true only when the address is
            // found.
            Assert.True(oServicio.contacts(DateTime.Today.AddYears(-1), DateTime.Today, sEmail, "", 0, 10));
            Assert.False(oServicio.contacts(DateTime.Today.AddYears(-1), DateTime.Today, Nuevo_Email(), "", 0, 10));
        }

        [Fact]
        public void contactUpdate_cambia_el_email_de_un_contacto_y_falla_con_uno_inexistente()
        {
            Assert.True(oServicio.contactBatchCreate(Nuevo_Email(), true, true, false));
            int iCid = oServicio.contactCount(); // el sustituto numera los contactos desde 1, en el orden en que los guarda
            string sNuevo = Nuevo_Email();

            Assert.True(oServicio.contactUpdate(iCid, "Ana", sNuevo, false, new DateTime(1990, 1, 2)));
            Assert.True(oServicio.contacts(DateTime.Today.AddYears(-1), DateTime.Today, sNuevo, "", 0, 10));

            // 999999 is assumed to exceed any number the stub has assigned.
            Exception oError = Assert.Throws<Exception>(() => oServicio.contactUpdate(999999, "Ana", Nuevo_Email(), false, DateTime.Today));
            Assert.Contains("Contacto inexistente", oError.Message);
        }

        [Fact]
        public void Groups_es_true_para_el_grupo_que_llena_contactBatchCreate()
        {
            Assert.True(oServicio.contactBatchCreate(Nuevo_Email(), true, true, false));

            // After an add, Groups reports true for group 36.
            Assert.True(oServicio.Groups(36));
        }
    }
}
