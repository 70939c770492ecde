// Stand-in for CrystalDecisions (SAP Crystal Reports engine), a report renderer that no package
// registry serves. It is not a renderer: Load checks that the report file exists, SetDataSource keeps
// the DataSet, and ExportToStream returns a minimal PDF that lists, table by table, the values it was given.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// The real engine exports several formats and lays out the designed report, but here
    /// ExportToStream throws NotSupportedException for any format other than PortableDocFormat. It
    /// prints, 60 lines a page, each field that is neither empty nor a byte array, so images are
    /// dropped. Report objects fetched by name are created on first request, and setting Width or
    /// Height on them changes nothing in the output.
    /// </summary>
    public enum ExportFormatType { NoFormat, CrystalReport, RichText, WordForWindows, Excel, PortableDocFormat }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportObject
    {
        public int Width { get; set; } = 1440;
        public int Height { get; set; } = 1440;
    }

    //Objetos del reporte por nombre; el que no existe se crea al pedirlo
    public class Coleccion<T> where T : new()
    {
        private readonly Dictionary<string, T> _elementos = new Dictionary<string, T>();
        public T this[string nombre]
        {
            get
            {
                if (!_elementos.ContainsKey(nombre)) _elementos[nombre] = new T();
                return _elementos[nombre];
            }
        }
    }

    public class Section
    {
        public Coleccion<ReportObject> ReportObjects { get; } = new Coleccion<ReportObject>();
    }

    public class ReportDefinition
    {
        public Coleccion<Section> Sections { get; } = new Coleccion<Section>();
    }

    public class ReportDocument : IDisposable
    {
        private DataSet _datos;
        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();

        public void Load(string rutaReporte)
        {
            if (!File.Exists(rutaReporte))
                throw new FileNotFoundException("No se encontró el reporte: " + rutaReporte);
        }

        public void SetDataSource(DataSet datos) { _datos = datos; }

        public Stream ExportToStream(ExportFormatType formato)
        {
            if (formato != ExportFormatType.PortableDocFormat)
                throw new NotSupportedException(formato.ToString());
            List<string> lineas = new List<string>();
            foreach (DataTable tabla in _datos.Tables)
                foreach (DataRow fila in tabla.Rows)
                    foreach (DataColumn columna in tabla.Columns)
                        if (!(fila[columna] is byte[]) && fila[columna].ToString() != "")
                            lineas.Add(tabla.TableName + "." + columna.ColumnName + ": " + fila[columna]);
            return new MemoryStream(EscribirPdf(lineas));
        }

        private static byte[] EscribirPdf(List<string> lineas)
        {
            const int porPagina = 60;
            int paginas = Math.Max(1, (lineas.Count + porPagina - 1) / porPagina);
            List<string> objetos = new List<string>();
            StringBuilder hijos = new StringBuilder();
            for (int p = 0; p < paginas; p++)
                hijos.Append(4 + 2 * p).Append(" 0 R ");
            objetos.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objetos.Add("<< /Type /Pages /Kids [" + hijos + "] /Count " + paginas + " >>");
            objetos.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int p = 0; p < paginas; p++)
            {
                StringBuilder texto = new StringBuilder("BT /F1 9 Tf 11 TL 40 800 Td\n");
                for (int i = p * porPagina; i < Math.Min(lineas.Count, (p + 1) * porPagina); i++)
                    texto.Append("(").Append(lineas[i].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")
                        .Replace("\r", " ").Replace("\n", " ")).Append(") Tj T*\n");
                texto.Append("ET");
                objetos.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                objetos.Add("<< /Length " + Latin1.GetByteCount(texto.ToString()) + " >>\nstream\n" + texto + "\nendstream");
            }
            MemoryStream salida = new MemoryStream();
            List<long> posiciones = new List<long>();
            Escribir(salida, "%PDF-1.4\n");
            for (int i = 0; i < objetos.Count; i++)
            {
                posiciones.Add(salida.Length);
                Escribir(salida, (i + 1) + " 0 obj\n" + objetos[i] + "\nendobj\n");
            }
            long xref = salida.Length;
            StringBuilder tabla = new StringBuilder("xref\n0 " + (objetos.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long pos in posiciones)
                tabla.Append(pos.ToString("D10")).Append(" 00000 n \n");
            tabla.Append("trailer\n<< /Size " + (objetos.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            Escribir(salida, tabla.ToString());
            return salida.ToArray();
        }

        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        private static void Escribir(Stream salida, string texto)
        {
            byte[] bytes = Latin1.GetBytes(texto);
            salida.Write(bytes, 0, bytes.Length);
        }

        public void Close() { _datos = null; }

        public void Dispose() { Close(); }
    }
}
