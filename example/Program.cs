// Drives KNmNcmco as a client program would.
// Usage: mono Example.exe <host> <port> <user> <password> [provider record...]
using System;
using KNmNcmcoBD;

public static class Program
{
    public static int Main(string[] args)
    {
        var server = new KNmNcmco();
        // Host and port come from the first two arguments; no call reaches the server until
        // ProgramLogin below.
        server.Set_Appserver(args[0], args[1]);
        object dataOut;
        string error;
        int login = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
        Console.WriteLine("ProgramLogin: " + login + " " + error);
        // A non-zero result means the login failed; error then carries the reason, which has just
        // been printed.
        if (login != 0)
        {
            server.Dispose();
            return 1;
        }
        object owner = null;
        int count;
        // Records are loaded only when a provider name and at least one record follow the
        // password. For example, "Clientes uno dos" sends the delta "uno\ndos" to provider
        // Clientes.
        if (args.Length > 5)
            server.AS_ApplyUpdates(args[4], string.Join("\n", args, 5, args.Length - 5), 0, out count, ref owner);
        string names = (string)server.AS_GetProviderNames();
        Console.WriteLine("Proveedores: " + names);
        // RemoveEmptyEntries means an empty name list skips the loop entirely.
        foreach (var name in names.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            object parameters = DBNull.Value;
            Console.WriteLine(name + ":\n" + server.AS_GetRecords(name, -1, out count, 0, "", ref parameters, ref owner));
        }
        Console.WriteLine("Fecha del servidor: " + server.BuscarFechaServidor());
        server.Dispose();
        return 0;
    }
}
