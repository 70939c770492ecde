namespace CYVEVIK.WSGeneraCFDI
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class StructCancel {
        
        private string estatusCFDIField;
        
        private string rfcSolicitanteField;
        
        private string fechaField;
        
        private string uUIDsField;
        
        private string noSerieFirmanteField;
        
        private string descripcionField;
        
        private int stateField;
        
        private string acuseField;
        
        private string rutaDescargaAcuseField;
        
        private string esCancelableField;
        
        private string estatusCancelacionField;
        
        private string mensajeField;
        
        public string EstatusCFDI {
            get {
                return this.estatusCFDIField;
            }
            set {
                this.estatusCFDIField = value;
            }
        }
        
        public string RfcSolicitante {
            get {
                return this.rfcSolicitanteField;
            }
            set {
                this.rfcSolicitanteField = value;
            }
        }
        
        public string Fecha {
            get {
                return this.fechaField;
            }
            set {
                this.fechaField = value;
            }
        }
        
        public string UUIDs {
            get {
                return this.uUIDsField;
            }
            set {
                this.uUIDsField = value;
            }
        }
        
        public string NoSerieFirmante {
            get {
                return this.noSerieFirmanteField;
            }
            set {
                this.noSerieFirmanteField = value;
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
        
        public string Acuse {
            get {
                return this.acuseField;
            }
            set {
                this.acuseField = value;
            }
        }
        
        public string RutaDescargaAcuse {
            get {
                return this.rutaDescargaAcuseField;
            }
            set {
                this.rutaDescargaAcuseField = value;
            }
        }
        
        public string EsCancelable {
            get {
                return this.esCancelableField;
            }
            set {
                this.esCancelableField = value;
            }
        }
        
        public string EstatusCancelacion {
            get {
                return this.estatusCancelacionField;
            }
            set {
                this.estatusCancelacionField = value;
            }
        }
        
        public string Mensaje {
            get {
                return this.mensajeField;
            }
            set {
                this.mensajeField = value;
            }
        }
    }
}
