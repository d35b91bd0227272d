// Plays the COM client's part: Example.exe HOST PORT USER
using System;
using System.Text;
using KGdPecabBD;

class Example
{
    static void Main(string[] args)
    {
        KGdPecab servidor = new KGdPecab();
        // The third argument is the user; login comes before the other calls because the
        // KGdPecabServer in the stubs folder refuses them until the session has logged in.
        servidor.Set_Appserver(args[0], args[1]);

        object salida;
        string error;
        int login = servidor.ProgramLogin(new object[] { args[2] }, out salida, out error);
        Console.WriteLine("ProgramLogin: " + login + " " + string.Join(",", (object[])salida) + " " + error);

        int errores;
        object owner = null, parametros = DBNull.Value;
        servidor.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("hola"), -1, out errores, ref owner);
        int registros;
        // Count -1 reads every stored byte. Against that server, registros is 4 for "hola" on a
        // fresh process and 8 on a second run, because it keeps providers across sessions.
        byte[] datos = (byte[])servidor.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref owner);
        Console.WriteLine("AS_GetRecords: " + registros + " bytes: " + Encoding.UTF8.GetString(datos));

        Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());

        int sql = servidor.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error);
        Console.WriteLine("EjecutarSQL: " + sql + " " + string.Join(",", (object[])salida) + " " + error);

        servidor.Dispose();
    }
}
