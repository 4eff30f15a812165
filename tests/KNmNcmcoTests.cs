using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmNcmcoBD;
using Xunit;

// Each test drives a real KNmNcmco against the stand-in server, opened on a free loopback port.
public class KNmNcmcoTests : IDisposable
{
    readonly int port;
    ServiceHost host;
    readonly StringWriter console = new StringWriter();

    public KNmNcmcoTests()
    {
        // Port 0 makes the OS pick a free port. The listener is stopped so that the host can bind
        // that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Console.SetOut(console);
        host = AppServer.Program.Open(port);
    }

    public void Dispose()
    {
        // Abort ends the host in any state, including one that a test already closed or reopened.
        host.Abort();
    }

    KNmNcmco Connect()
    {
        var server = new KNmNcmco();
        server.Set_Appserver("localhost", port.ToString());
        return server;
    }

    KNmNcmco Login()
    {
        var server = Connect();
        object dataOut;
        string error;
        Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
        return server;
    }

    [Fact]
    public void ConnectAndLogin()
    {
        var server = Connect();
        object dataOut;
        string error;
        Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
        Assert.Equal(new object[] { "ana" }, (object[])dataOut);
        Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
        Assert.Equal("Usuario o clave vacios", error);
        host.Close();
        // With the host closed, the test expects a return code of 1 and a message instead of an
        // exception.
        Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
        Assert.NotEmpty(error);
    }

    [Fact]
    public void ProviderCalls()
    {
        var server = Login();
        object owner = null;
        int count;
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Clientes", "uno\ndos", 0, out count, ref owner));
        Assert.Equal(0, count);
        object parameters = DBNull.Value;
        Assert.Equal("uno\ndos", server.AS_GetRecords("Clientes", -1, out count, 0, null, ref parameters, ref owner));
        Assert.Equal(2, count);
        // Parameters sent as DBNull.Value are expected to come back as an empty string.
        Assert.Equal("", parameters);
        parameters = "p";
        Assert.Equal("uno", server.AS_GetRecords("Clientes", 1, out count, 0, "", ref parameters, ref owner));
        // The double space is the empty CommandText between Options 0 and the parameters "p".
        Assert.Contains("AS_GetRecords: Clientes 1 0  p", console.ToString());
        Assert.Contains("Clientes", ((string)server.AS_GetProviderNames()).Split(','));
        // Row is a zero-based index into the records, so 1 picks "dos".
        Assert.Equal("dos", server.AS_RowRequest("Clientes", 1, 0, ref owner));
        parameters = "p1";
        server.AS_Execute("Clientes", "select", ref parameters, ref owner);
        // AS_Execute stores the parameters per provider, and AS_GetParams reads them back.
        Assert.Equal("p1", server.AS_GetParams("Clientes", ref owner));
        Assert.Equal("", server.AS_DataRequest("Clientes", DBNull.Value));
        Assert.Equal("a,b", server.AS_DataRequest("Clientes", new object[] { "a", "b" }));
    }

    [Fact]
    public void Utilities()
    {
        var server = Login();
        object dataOut;
        string error;
        Assert.Equal(0, server.Generic(new object[] { "a", 1 }, out dataOut));
        Assert.Equal(new object[] { "a", 1 }, (object[])dataOut);
        server.Generic(DBNull.Value, out dataOut);
        Assert.Equal(new object[] { "" }, (object[])dataOut);
        Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        server.ActualizarSalidas("P01");
        server.BuscarPathProgramaArreglo(new object[] { "P02" }, "x", "A", "ana", out dataOut);
        Assert.Equal(new object[] { "P02" }, (object[])dataOut);
        Assert.Equal(2, server.GenerarRMT(new object[] { "a", "b" }));
        server.AsignaEmpresa(new object[] { "E1" });
        Assert.Equal(0, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "select 1" }, (object[])dataOut);
        Assert.Equal("", error);
        Assert.Contains("ActualizarSalidas: P01", console.ToString());
        Assert.Contains("AsignaEmpresa: E1", console.ToString());
    }

    [Fact]
    public void LostSessionReconnectsAndLogsInAgain()
    {
        var server = Login();
        object owner = null;
        int count;
        server.AS_ApplyUpdates("Ventas", "v1", 0, out count, ref owner);
        // Reads the private channel through reflection before the restart, so its state can be
        // checked afterwards.
        var channel = (ICommunicationObject)typeof(KNmNcmco).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
        host.Close();
        host = AppServer.Program.Open(port);
        object parameters = DBNull.Value;
        // Records live in a static dictionary, so they survive the restart. The new host's session
        // starts logged out, so "v1" only comes back if KNmNcmco reconnected and logged in again.
        Assert.Equal("v1", server.AS_GetRecords("Ventas", -1, out count, 0, "", ref parameters, ref owner));
        Assert.Equal(CommunicationState.Closed, channel.State);
        // A second restart checks that a different kind of call also recovers.
        host.Close();
        host = AppServer.Program.Open(port);
        object dataOut;
        string error;
        Assert.Equal(0, server.EjecutarSQL(new object[] { "select 2" }, out dataOut, out error));
        Assert.Equal(new object[] { "select 2" }, (object[])dataOut);
    }

    [Fact]
    public void ServiceFaultsReachTheCallerAsComException()
    {
        var server = Connect();
        Assert.Contains("Debe ingresar", Assert.Throws<COMException>(() => server.AS_GetProviderNames()).Message);
        server = Login();
        object owner = null;
        int count;
        object parameters = DBNull.Value;
        Assert.Contains("El proveedor Nadie no existe", Assert.Throws<COMException>(
            () => server.AS_GetRecords("Nadie", -1, out count, 0, "", ref parameters, ref owner)).Message);
    }

    [Fact]
    public void CallAfterDisposeFails()
    {
        var server = Login();
        server.Dispose();
        // After Dispose, the call is expected to fail rather than reconnect.
        Assert.Throws<COMException>(() => server.AS_GetProviderNames());
    }
}
