// Stand-in for Gma.QrCodeNet (QrCode.Net), the outside QR encoder the library was built against and
// that no package registry serves. Only the members CYVEVIK calls are here; the encoding itself is
// handed on to the served QRCoder package, and the drawing is done with System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel { L, M, Q, H }

    public class BitMatrix
    {
        private readonly bool[,] _modulos;
        public BitMatrix(bool[,] modulos) { _modulos = modulos; }
        public int Width { get { return _modulos.GetLength(0); } }
        public bool this[int x, int y] { get { return _modulos[x, y]; } }
    }

    public class QrCode
    {
        public BitMatrix Matrix { get; internal set; }
    }

    public class QrEncoder
    {
        private readonly ErrorCorrectionLevel _nivel;
        public QrEncoder(ErrorCorrectionLevel nivel) { _nivel = nivel; }

        public QrCode Encode(string contenido)
        {
            using (QRCodeGenerator generador = new QRCodeGenerator())
            using (QRCodeData datos = generador.CreateQrCode(contenido, (QRCodeGenerator.ECCLevel)_nivel))
            {
                // QRCoder's matrix carries a quiet zone of 4 modules on each side; the matrix is the code alone.
                int borde = 4, ancho = datos.ModuleMatrix.Count - 2 * borde;
                bool[,] modulos = new bool[ancho, ancho];
                for (int y = 0; y < ancho; y++)
                    for (int x = 0; x < ancho; x++)
                        modulos[x, y] = datos.ModuleMatrix[y + borde][x + borde];
                return new QrCode { Matrix = new BitMatrix(modulos) };
            }
        }
    }
}

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public enum QuietZoneModules { Zero = 0, Two = 2, Four = 4 }

    public interface ISizeCalculation
    {
        int CodeSize { get; }
        QuietZoneModules QuietZone { get; }
    }

    public class FixedCodeSize : ISizeCalculation
    {
        public FixedCodeSize(int codeSize, QuietZoneModules quietZone) { CodeSize = codeSize; QuietZone = quietZone; }
        public int CodeSize { get; private set; }
        public QuietZoneModules QuietZone { get; private set; }
    }

    public class GraphicsRenderer
    {
        private readonly ISizeCalculation _tamano;
        private readonly Brush _oscuro, _claro;

        public GraphicsRenderer(ISizeCalculation tamano, Brush oscuro, Brush claro)
        {
            _tamano = tamano; _oscuro = oscuro; _claro = claro;
        }

        public void WriteToStream(BitMatrix matrix, ImageFormat formato, Stream salida)
        {
            int modulos = matrix.Width + 2 * (int)_tamano.QuietZone;
            int lado = System.Math.Max(1, _tamano.CodeSize / modulos);
            int margen = (_tamano.CodeSize - lado * modulos) / 2 + lado * (int)_tamano.QuietZone;
            using (Bitmap imagen = new Bitmap(_tamano.CodeSize, _tamano.CodeSize))
            using (Graphics g = Graphics.FromImage(imagen))
            {
                g.FillRectangle(_claro, 0, 0, imagen.Width, imagen.Height);
                for (int y = 0; y < matrix.Width; y++)
                    for (int x = 0; x < matrix.Width; x++)
                        if (matrix[x, y])
                            g.FillRectangle(_oscuro, margen + x * lado, margen + y * lado, lado, lado);
                imagen.Save(salida, formato);
            }
        }
    }
}
