/*
 * Loads the colonia and localidad catalogs from resources embedded in the assembly into
 * three-column string arrays, all inside the constructor. leer turns a resource into rows of '|'
 * fields. The constructor deals the colonia rows into five arrays by checking each numeric key
 * against ascending upper bounds. aArreglo copies the first three fields of each row into a
 * rows-by-3 array, keeping file order.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace CYVEVIK
{
    //Catálogos c_Colonia (clave de colonia, código postal, nombre), repartido por rangos de clave: 1 a 999,
    //1000 a 1803, 1804 a 2706, 2707 a 4294 y 4295 a 5791, y c_Localidad (clave, estado, descripción) del SAT.
    //Se leen de Xmls/c_Colonia.txt y Xmls/c_Localidad.txt, un renglón por clave con los campos separados por '|'.
    public class Catalogos
    {
        public string[,] arrayCatalogoColonias1;
        public string[,] arrayCatalogoColonias2;
        public string[,] arrayCatalogoColonias3;
        public string[,] arrayCatalogoColonias4;
        public string[,] arrayCatalogoColonias5;
        public string[,] arrayCatalogoLocalidad;

        public Catalogos()
        {
            // Bounds are inclusive and tried in ascending order, so the first bound not below the
            // key wins. For example, 1000 fails 999 and goes to rangos[1], while 1804 goes to
            // rangos[2]. A key above 5791 is kept in no array. A first field that is not an
            // integer makes int.Parse throw, and the constructor fails.
            int[] limites = { 999, 1803, 2706, 4294, 5791 };
            List<string[]>[] rangos = { new List<string[]>(), new List<string[]>(), new List<string[]>(), new List<string[]>(), new List<string[]>() };
            foreach (string[] campos in leer("c_Colonia.txt"))
                for (int r = 0; r < limites.Length; r++)
                    if (int.Parse(campos[0]) <= limites[r]) { rangos[r].Add(campos); break; }
            arrayCatalogoColonias1 = aArreglo(rangos[0]);
            arrayCatalogoColonias2 = aArreglo(rangos[1]);
            arrayCatalogoColonias3 = aArreglo(rangos[2]);
            arrayCatalogoColonias4 = aArreglo(rangos[3]);
            arrayCatalogoColonias5 = aArreglo(rangos[4]);
            arrayCatalogoLocalidad = aArreglo(leer("c_Localidad.txt"));
        }

        private static List<string[]> leer(string archivo)
        {
            List<string[]> filas = new List<string[]>();
            // If no embedded resource has this name, GetManifestResourceStream returns null and
            // the StreamReader constructor throws ArgumentNullException.
            using (Stream recurso = Assembly.GetExecutingAssembly().GetManifestResourceStream("CYVEVIK.Xmls." + archivo))
            using (StreamReader lector = new StreamReader(recurso))
            {
                string linea;
                while ((linea = lector.ReadLine()) != null)
                    if (linea.Split('|').Length >= 3) filas.Add(linea.Split('|'));
            }
            return filas;
        }

        private static string[,] aArreglo(List<string[]> filas)
        {
            // leer guarantees at least three fields per row, so the inner loop stays in range. An
            // empty list gives a 0×3 array.
            string[,] arreglo = new string[filas.Count, 3];
            for (int i = 0; i < filas.Count; i++)
                for (int j = 0; j < 3; j++)
                    arreglo[i, j] = filas[i][j];
            return arreglo;
        }
    }
}
