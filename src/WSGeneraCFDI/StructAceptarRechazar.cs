namespace CYVEVIK.WSGeneraCFDI
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class StructAceptarRechazar
    {
        
        private string estatusField;
        
        private string codigoEstatusField;
        
        private string acuseField;
        
        private invoicesStatus[] foliosField;
        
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
        
        public string Acuse
        {
            get => this.acuseField;
            set => this.acuseField = value;
        }
        
        public invoicesStatus[] Folios {
            get => this.foliosField;
            set => this.foliosField = value;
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
