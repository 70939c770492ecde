/*
 * Serves embedded text files as strings. Each property reads the manifest resource named
 * "CYVEVIK.Properties." plus the file name again on every access, with no caching.
 */
using System.IO;
using System.Reflection;

namespace CYVEVIK.Properties
{
    //Recursos de texto de la biblioteca: los archivos de esta carpeta van incrustados en el ensamblado
    internal class Resources
    {
        private static string Leer(string nombre)
        {
            // If no resource has that name, GetManifestResourceStream returns null and the
            // StreamReader constructor throws ArgumentNullException.
            using (Stream recurso = Assembly.GetExecutingAssembly().GetManifestResourceStream("CYVEVIK.Properties." + nombre))
            using (StreamReader lector = new StreamReader(recurso))
                return lector.ReadToEnd();
        }

        internal static string cadenaoriginal_4_0 { get { return Leer("cadenaoriginal_4_0.xslt"); } }

        internal static string cadenaoriginal_3_3 { get { return Leer("cadenaoriginal_3_3.xslt"); } }

        internal static string c_Moneda { get { return Leer("c_Moneda.txt"); } }

        internal static string c_FraccionArancelaria { get { return Leer("c_FraccionArancelaria.txt"); } }
    }
}
