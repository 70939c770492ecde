namespace CYVEVIK.WSGeneraCFDI
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class StructSolicitudesPendientes
    {
        
        private string estatusField;
        
        private string codigoEstatusField;
        
        private string[] uUIDsField;
        
        private string mensajeField;
        
        private string descripcionField;
        
        public string Estatus
        {
            get => this.estatusField;
            set => this.estatusField = value;
        }
        
        public string CodigoEstatus
        {
            get => this.codigoEstatusField;
            set => this.codigoEstatusField = value;
        }
        
        public string[] UUIDs {
            get => this.uUIDsField;
            set => this.uUIDsField = value;
        }
        
        public string Mensaje {
            get => this.mensajeField;
            set => this.mensajeField = value;
        }
        
        public string Descripcion {
            get => this.descripcionField;
            set => this.descripcionField = value;
        }
    }
}
