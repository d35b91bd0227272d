/*
 * Runs the KGdPecab client against a KGdPecabServicio host opened in the same process on a free
 * loopback port, and checks what each call returns or throws. xUnit builds a new instance per
 * test, so each test gets its own host, opened in the constructor and aborted in Dispose. Conectar
 * points a client at that port and logs in, which the server needs before other calls. The
 * server's providers, Salidas and EmpresaPorSesion are static, so they outlive each host and carry
 * data between tests.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGdPecabBD;
using KGdPecabServer;
using Xunit;

public class KGdPecabTests : IDisposable
{
    readonly int puerto;
    ServiceHost host;
    readonly KGdPecab servidor = new KGdPecab();

    public KGdPecabTests()
    {
        // Port 0 lets the system choose a free port; the listener is stopped at once so the host
        // can bind that number.
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        host = KGdPecabServicio.Abrir(puerto);
    }

    public void Dispose()
    {
        host.Abort();
    }

    /// <summary>
    /// Uses the shared servidor unless given another instance, so separate instances give separate
    /// sessions; a login code other than 0 fails the test here.
    /// </summary>
    KGdPecab Conectar(KGdPecab k = null)
    {
        k = k ?? servidor;
        k.Set_Appserver("localhost", puerto.ToString());
        object salida;
        string error;
        Assert.Equal(0, k.ProgramLogin(new object[] { "ana" }, out salida, out error));
        return k;
    }

    [Fact]
    public void ProgramLogin_ReturnsTheUser_AndRefusesAnEmptyOne()
    {
        servidor.Set_Appserver("localhost", puerto.ToString());
        object salida;
        string error;
        Assert.Equal(0, servidor.ProgramLogin(new object[] { "ana" }, out salida, out error));
        Assert.Equal(new object[] { "ana" }, (object[])salida);

        Assert.Equal(1, servidor.ProgramLogin(new object[] { "" }, out salida, out error));
        Assert.Contains("usuario", error);
    }

    [Fact]
    public void Providers_WriteReadAndDescribeTheirData()
    {
        KGdPecab k = Conectar();
        int errores, registros;
        object owner = null, parametros = DBNull.Value;
        // The server returns null here; the test expects the client to hand that back as
        // DBNull.Value.
        Assert.Equal(DBNull.Value, k.AS_ApplyUpdates("Nomina", new byte[] { 1, 2, 3, 4 }, -1, out errores, ref owner));

        // Count 3 takes the first three of the four stored bytes, so registros is 3; parametros,
        // sent as DBNull.Value, is expected back as an empty string.
        Assert.Equal(new byte[] { 1, 2, 3 }, k.AS_GetRecords("Nomina", 3, out registros, 0, null, ref parametros, ref owner));
        Assert.Equal(3, registros);
        Assert.Equal("", parametros);
        Assert.Equal("", k.AS_GetParams("Nomina", ref owner));
        Assert.Contains("Nomina", ((string)k.AS_GetProviderNames()).Split(','));

        object ejecutar = "anio=2026";
        k.AS_Execute("Nomina", "UPDATE", ref ejecutar, ref owner);
        Assert.Equal("anio=2026", k.AS_GetParams("Nomina", ref owner));
        Assert.Equal("fila", k.AS_RowRequest("Nomina", "fila", 0, ref owner));
        // The server joins Data with commas, so an empty string means DBNull.Value went out as a
        // single empty item, as with Generic.
        Assert.Equal("", k.AS_DataRequest("Nomina", DBNull.Value));
    }

    [Fact]
    public void Generic_SendsDBNullAsOneEmptyItem()
    {
        object salida;
        // Generic echoes its input and returns its length, so 1 and { "" } show DBNull.Value
        // travelling as a one-item array holding an empty string.
        Assert.Equal(1, Conectar().Generic(DBNull.Value, out salida));
        Assert.Equal(new object[] { "" }, (object[])salida);
    }

    [Fact]
    public void BuscarFechaServidor_GivesTheServersDate()
    {
        Assert.InRange(Conectar().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidas_ReachesTheServer()
    {
        Conectar().ActualizarSalidas("PRG77");
        Assert.Contains("PRG77", KGdPecabServicio.Salidas);
    }

    [Fact]
    public void BuscarPathProgramaArreglo_GivesAPathForEachProgram()
    {
        object salida;
        Conectar().BuscarPathProgramaArreglo(new object[] { "NM01", "NM02" }, "", "U", "ana", out salida);
        object[] paths = (object[])salida;
        Assert.Equal(2, paths.Length);
        Assert.Contains("NM01", (string)paths[0]);
        Assert.Contains("NM02", (string)paths[1]);
    }

    [Fact]
    public void GenerarRMT_ReturnsTheServersCount()
    {
        Assert.Equal(3, Conectar().GenerarRMT(new object[] { "a", "b", "c" }));
    }

    [Fact]
    public void AsignaEmpresa_SetsTheSessionsCompany()
    {
        Conectar().AsignaEmpresa(new object[] { "EMP9" });
        // The dictionary is keyed by the WCF session id, which the test can't see, so it searches
        // the values.
        Assert.Contains("EMP9", KGdPecabServicio.EmpresaPorSesion.Values);
    }

    [Fact]
    public void EjecutarSQL_AnswersOrReportsTheServersError()
    {
        KGdPecab k = Conectar();
        object salida;
        string error;
        Assert.Equal(0, k.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
        Assert.Equal(new object[] { "SELECT 1" }, (object[])salida);
        Assert.Equal(1, k.EjecutarSQL(new object[] { "" }, out salida, out error));
        Assert.NotEmpty(error);
    }

    [Fact]
    public void Reconnect_LogsInAgainAfterTheServerRestarts()
    {
        KGdPecab registros = Conectar(), sql = Conectar(new KGdPecab()), fecha = Conectar(new KGdPecab()), cambios = Conectar(new KGdPecab());
        int errores, recibidos;
        object owner = null, parametros = DBNull.Value, salida;
        string error;
        // The bytes go into the static provider table, which survives host.Abort, so registros
        // still reads { 7 } from the restarted host.
        registros.AS_ApplyUpdates("Cargos", new byte[] { 7 }, -1, out errores, ref owner);
        host.Abort();
        host = KGdPecabServicio.Abrir(puerto);

        // After the restart the test expects cambios to fail, registros and sql to get answers
        // from the new host, and fecha to fail with a message asking the user to log in again.
        Assert.Throws<COMException>(() => cambios.AS_ApplyUpdates("Cargos", new byte[] { 8 }, -1, out errores, ref owner));
        Assert.Equal(new byte[] { 7 }, registros.AS_GetRecords("Cargos", -1, out recibidos, 0, "", ref parametros, ref owner));
        Assert.Equal(0, sql.EjecutarSQL(new object[] { "SELECT 2" }, out salida, out error));
        COMException ex = Assert.Throws<COMException>(() => fecha.BuscarFechaServidor());
        Assert.EndsWith("por favor ingrese nuevamente", ex.Message);
    }

    [Fact]
    public void Errors_ReachTheCallerAsCOMException()
    {
        int recibidos;
        object owner = null, parametros = DBNull.Value;
        Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
        KGdPecab k = Conectar();
        // The server's fault text "Proveedor desconocido: NoExiste" is expected to show in the
        // message.
        Assert.Contains("NoExiste", Assert.Throws<COMException>(
            () => k.AS_GetRecords("NoExiste", -1, out recibidos, 0, "", ref parametros, ref owner)).Message);
        Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => k.GenerarRMT("x")).Message);
    }

    [Fact]
    public void Dispose_ClosesTheChannel()
    {
        KGdPecab k = Conectar();
        k.Dispose();
        Assert.Throws<COMException>(() => k.BuscarFechaServidor());
    }
}
