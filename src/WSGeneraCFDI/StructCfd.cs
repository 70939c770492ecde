namespace CYVEVIK.WSGeneraCFDI
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class StructCfd {
        
        private string rfcEmisorField;
        
        private string rfcReceptorField;
        
        private string versionField;
        
        private string serieField;
        
        private string folioField;
        
        private string fechaExpedicionField;
        
        private string montoOperacionField;
        
        private string montoImpuestoField;
        
        private string tipoComprobanteField;
        
        private string cadenaField;
        
        private string firmaField;
        
        private string serieCertificadoField;
        
        private string cfdiField;
        
        private string timbreField;
        
        private string descripcionField;
        
        private int stateField;
        
        public string RfcEmisor {
            get {
                return this.rfcEmisorField;
            }
            set {
                this.rfcEmisorField = value;
            }
        }
        
        public string RfcReceptor {
            get {
                return this.rfcReceptorField;
            }
            set {
                this.rfcReceptorField = value;
            }
        }
        
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        public string Serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }
        
        public string Folio {
            get {
                return this.folioField;
            }
            set {
                this.folioField = value;
            }
        }
        
        public string FechaExpedicion {
            get {
                return this.fechaExpedicionField;
            }
            set {
                this.fechaExpedicionField = value;
            }
        }
        
        public string MontoOperacion {
            get {
                return this.montoOperacionField;
            }
            set {
                this.montoOperacionField = value;
            }
        }
        
        public string MontoImpuesto {
            get {
                return this.montoImpuestoField;
            }
            set {
                this.montoImpuestoField = value;
            }
        }
        
        public string TipoComprobante {
            get {
                return this.tipoComprobanteField;
            }
            set {
                this.tipoComprobanteField = value;
            }
        }
        
        public string Cadena {
            get {
                return this.cadenaField;
            }
            set {
                this.cadenaField = value;
            }
        }
        
        public string Firma {
            get {
                return this.firmaField;
            }
            set {
                this.firmaField = value;
            }
        }
        
        public string SerieCertificado {
            get {
                return this.serieCertificadoField;
            }
            set {
                this.serieCertificadoField = value;
            }
        }
        
        public string Cfdi {
            get {
                return this.cfdiField;
            }
            set {
                this.cfdiField = value;
            }
        }
        
        public string Timbre {
            get {
                return this.timbreField;
            }
            set {
                this.timbreField = value;
            }
        }
        
        public string Descripcion {
            get {
                return this.descripcionField;
            }
            set {
                this.descripcionField = value;
            }
        }
        
        public int state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
    }
}
