using System;
using System.Net;
using System.Net.Sockets;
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

    KGdPecab Conectar(string usuario = "ana")
    {
        servidor.Set_Appserver("localhost", puerto.ToString());
        object salida;
        string error;
        Assert.Equal(0, servidor.ProgramLogin(new object[] { usuario }, out salida, out error));
        return servidor;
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
}
