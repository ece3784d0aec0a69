/*
 * Logs a KNmProve proxy in to the back end at the host and port given by the arguments, then
 * prints the server date and what Generic returns for the chosen company.
 */
using System;
using KNmProveBD;

namespace Ejemplo
{
    /// <summary>
    /// Does what the desktop application does. Arguments: host, port, user, company.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            KNmProve proxy = new KNmProve();
            proxy.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // A result of 1 is taken as a failed login: the error is printed and the proxy
            // released before leaving.
            if (proxy.ProgramLogin(new object[] { args[2] }, out datos, out error) == 1)
            {
                Console.WriteLine(error);
                proxy.Dispose();
                return;
            }
            Console.WriteLine("Fecha del servidor: " + proxy.BuscarFechaServidor());
            proxy.AsignaEmpresa(new object[] { args[3] });
            proxy.Generic(DBNull.Value, out datos);
            Console.WriteLine("Generic: " + string.Join(", ", (object[])datos));
            proxy.Dispose();
        }
    }
}
