using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmProveBD.Tests
{
    /// <summary>
    /// Each test runs KNmProve against the stand-in back end, opened in-process on one loopback
    /// port; xunit runs the tests of one class one at a time.
    /// </summary>
    public class KNmProveTests : IDisposable
    {
        const int Puerto = 8741;
        /// <summary>
        /// Runs as a field initializer, so the host is listening before the constructor points the
        /// proxy at it; Caer replaces it, so it is not readonly.
        /// </summary>
        ServiceHost host = KNmProveServer.Program.AbrirHost(Puerto);
        readonly KNmProve proxy = new KNmProve();

        public KNmProveTests()
        {
            proxy.Set_Appserver("127.0.0.1", Puerto.ToString());
        }

        public void Dispose()
        {
            proxy.Dispose();
            host.Close();
        }

        int Login(string usuario, out string error)
        {
            object datos;
            return proxy.ProgramLogin(new object[] { usuario }, out datos, out error);
        }

        /// <summary>
        /// Drops every open connection by closing the back end and opening it again on the port.
        /// </summary>
        void Caer()
        {
            host.Close();
            host = KNmProveServer.Program.AbrirHost(Puerto);
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaVacio()
        {
            object datos;
            string error;
            Assert.Equal(0, proxy.ProgramLogin(new object[] { "ana" }, out datos, out error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
            Assert.Equal(1, Login("", out error));
            Assert.Equal("Usuario requerido", error);
        }

        [Fact]
        public void Generic_LlevaUsuarioEmpresaYPrograma()
        {
            string error;
            Login("ana", out error);
            proxy.AsignaEmpresa(new object[] { "01" });
            proxy.ActualizarSalidas("NM001");
            object datos;
            Assert.Equal(1, proxy.Generic(new object[] { "x" }, out datos));
            // The output is the session's user, company and program followed by the inputs, and
            // the result counts the inputs, one here.
            Assert.Equal(new object[] { "ana", "01", "NM001", "x" }, (object[])datos);
            proxy.Generic(DBNull.Value, out datos);
            // DBNull as input comes out as a single empty string after the three session values,
            // so the proxy is expected to send it as a one-element array holding "".
            Assert.Equal(new object[] { "ana", "01", "NM001", "" }, (object[])datos);
        }

        [Fact]
        public void BuscarFechaServidor_DaLaFechaDelServidor()
        {
            string error;
            Login("ana", out error);
            // Server and test share one clock, so a minute either side covers the call time.
            Assert.InRange(proxy.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void LlamadasDePrograma_DevuelvenLoDelServidor()
        {
            string error;
            Login("ana", out error);
            object datos;
            proxy.BuscarPathProgramaArreglo(new object[] { "NM001" }, "p", "T", "ana", out datos);
            Assert.Equal(new object[] { "NM001", "p", "T", "ana" }, (object[])datos);
            Assert.Equal(2, proxy.GenerarRMT(new object[] { "a", "b" }));
            Assert.Equal(0, proxy.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])datos);
            Assert.Equal("", error);
        }

        [Fact]
        public void AS_ApplyUpdates_QuedaEnElProveedor()
        {
            string error;
            Login("ana", out error);
            int errores;
            object owner = "o";
            // The update is stored under the provider name, and the server's null result is
            // expected back as DBNull.Value.
            Assert.Equal(DBNull.Value, proxy.AS_ApplyUpdates("aplicar", "delta", 0, out errores, ref owner));
            Assert.Equal(0, errores);
            int registros;
            object parametros = new object[] { "a", "b" };
            // GetRecords returns what the provider holds and sets registros to the length of the
            // Params array, 2 for { "a", "b" }.
            Assert.Equal("delta", proxy.AS_GetRecords("aplicar", -1, out registros, 0, "", ref parametros, ref owner));
            Assert.Equal(2, registros);
            Assert.Equal("delta", proxy.AS_GetParams("aplicar", ref owner));
            // Names come back joined by ';'. The provider table is static on the server, so other
            // tests' providers may also be listed.
            Assert.Contains("aplicar", ((string)proxy.AS_GetProviderNames()).Split(';'));
        }

        [Fact]
        public void AS_GetRecords_EnvuelveParametrosQueNoSonArreglo()
        {
            string error;
            Login("ana", out error);
            int registros;
            object owner = "o";
            object parametros = DBNull.Value;
            // Nothing is stored under sinDatos, so the result is null. DBNull params are expected
            // to reach the server as one empty string, which gives a count of 1 and leaves
            // parametros holding "".
            Assert.Null(proxy.AS_GetRecords("sinDatos", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
            // A value that is not an array, here 5, is expected to be replaced the same way rather
            // than sent as is.
            parametros = 5;
            proxy.AS_GetRecords("sinDatos", -1, out registros, 0, "", ref parametros, ref owner);
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_Execute_DataRequest_RowRequest()
        {
            string error;
            Login("ana", out error);
            object owner = "o";
            object parametros = "p";
            proxy.AS_Execute("ejecutar", "delete", ref parametros, ref owner);
            int registros;
            Assert.Equal("delete", proxy.AS_GetRecords("ejecutar", -1, out registros, 0, "", ref parametros, ref owner));
            Assert.Equal(2, proxy.AS_DataRequest("ejecutar", new object[] { "a", "b" }));
            // DBNull data is expected to arrive as a single element, so the server's length is 1.
            Assert.Equal(1, proxy.AS_DataRequest("ejecutar", DBNull.Value));
            Assert.Equal("fila", proxy.AS_RowRequest("ejecutar", "fila", 0, ref owner));
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            string error;
            Login("ana", out error);
            proxy.Dispose();
            // After Dispose, a call is expected to fail as a COMException.
            Assert.Throws<COMException>(() => proxy.BuscarFechaServidor());
        }

        [Fact]
        public void LlamadaSinLogin_DaElErrorDelServidor()
        {
            // The server's fault text is expected to come through unchanged as the COMException
            // message.
            COMException ex = Assert.Throws<COMException>(() => proxy.GenerarRMT(new object[] { "a" }));
            Assert.Equal("Sesión no iniciada", ex.Message);
        }

        [Fact]
        public void ProgramLogin_SinArreglo_DaCOMException()
        {
            object datos;
            string error;
            Assert.Throws<COMException>(() => proxy.ProgramLogin("ana", out datos, out error));
        }

        [Fact]
        public void ConexionPerdida_ReintentaOAvisaInactividad()
        {
            string error;
            Login("ana", out error);
            object datos;
            int cuenta;
            object owner = "o";
            object parametros = "p";
            proxy.AS_ApplyUpdates("reintento", "delta", 0, out cuenta, ref owner);
            Caer();
            // After the drop, this read is expected to succeed on the new host. The delta stored
            // before the drop is still there because the provider table is static and survives
            // closing the host.
            Assert.Equal("delta", proxy.AS_GetRecords("reintento", -1, out cuenta, 0, "", ref parametros, ref owner));
            // Under Mono a lost connection shows as a timeout, after which the server may already
            // have run the call: SQL and updates are not sent again.
            Caer();
            COMException ex = Assert.Throws<COMException>(() => proxy.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            // Each case reconnects and logs in again, so that the next drop starts from a live
            // session.
            proxy.Set_Appserver("127.0.0.1", Puerto.ToString());
            Login("ana", out error);
            Caer();
            ex = Assert.Throws<COMException>(() => proxy.AS_ApplyUpdates("reintento", "otro", 0, out cuenta, ref owner));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            proxy.Set_Appserver("127.0.0.1", Puerto.ToString());
            Login("ana", out error);
            Caer();
            ex = Assert.Throws<COMException>(() => proxy.AS_GetProviderNames());
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            proxy.Set_Appserver("127.0.0.1", Puerto.ToString());
            Login("ana", out error);
            Caer();
            ex = Assert.Throws<COMException>(() => proxy.Generic(new object[] { "x" }, out datos));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
        }

        [Fact]
        public void ConexionPerdida_ConLoginFallido_DaSuError()
        {
            string error;
            Login("", out error);
            Caer();
            int registros;
            object owner = "o";
            object parametros = "p";
            COMException ex = Assert.Throws<COMException>(() => proxy.AS_GetRecords("sinDatos", -1, out registros, 0, "", ref parametros, ref owner));
            // After a failed login and a drop, the call is expected to fail with the login's own
            // message rather than the missing-session one.
            Assert.Equal("Usuario requerido", ex.Message);
        }
    }
}
