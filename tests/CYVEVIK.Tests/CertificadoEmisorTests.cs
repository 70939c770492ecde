/*
 * Checks that GeneraCFDI.agregarCertificado sets NoCertificado from the certificate's serial
 * number and leaves MensajeError empty, and that a path to no file sets CodigoError to 511.
 */
using CYVEVIK;
using Xunit;

namespace CYVEVIK.Tests
{
    public class CertificadoEmisorTests
    {
        [Fact]
        public void AgregarCertificado_TomaNoCertificadoDelNumeroDeSerie()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("emisor.cer"));
            Assert.Equal("", cfdi.MensajeError);
            Assert.Equal("30001000000400002495", cfdi.NoCertificado);
        }

        [Fact]
        public void AgregarCertificado_RutaInexistente_Da511()
        {
            GeneraCFDI cfdi = new GeneraCFDI();
            cfdi.agregarCertificado(Comun.Datos("no-existe.cer"));
            Assert.Equal(511, cfdi.CodigoError);
        }
    }
}
