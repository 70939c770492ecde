#pragma warning disable 1591
// Clases de serialización del complemento Nómina 1.2 (http://www.sat.gob.mx/nomina12), en la forma
// que xsd.exe genera para nomina12.xsd, con los miembros que GeneraCFDI asigna.
using System;
using System.Xml.Serialization;

namespace CFDI_GenCodigo
{
    [XmlType(Namespace = "http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_TipoRegimen
    {
        [XmlEnum("02")] Item02, [XmlEnum("03")] Item03, [XmlEnum("04")] Item04, [XmlEnum("05")] Item05,
        [XmlEnum("06")] Item06, [XmlEnum("07")] Item07, [XmlEnum("08")] Item08, [XmlEnum("09")] Item09,
        [XmlEnum("10")] Item10, [XmlEnum("11")] Item11, [XmlEnum("12")] Item12, [XmlEnum("13")] Item13,
        [XmlEnum("99")] Item99,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    [XmlRoot(Namespace = "http://www.sat.gob.mx/nomina12", IsNullable = false)]
    public class Nomina
    {
        public NominaEmisor Emisor;
        public NominaReceptor Receptor;
        public NominaPercepciones Percepciones;
        public NominaDeducciones Deducciones;
        [XmlArrayItem("OtroPago", IsNullable = false)]
        public NominaOtroPago[] OtrosPagos;
        [XmlArrayItem("Incapacidad", IsNullable = false)]
        public NominaIncapacidad[] Incapacidades;
        [XmlAttribute] public string Version;
        [XmlAttribute] public c_TipoNomina TipoNomina;
        [XmlAttribute(DataType = "date")] public DateTime FechaPago;
        [XmlAttribute(DataType = "date")] public DateTime FechaInicialPago;
        [XmlAttribute(DataType = "date")] public DateTime FechaFinalPago;
        [XmlAttribute] public decimal NumDiasPagados;
        [XmlAttribute] public decimal TotalPercepciones;
        [XmlIgnore] public bool TotalPercepcionesSpecified;
        [XmlAttribute] public decimal TotalDeducciones;
        [XmlIgnore] public bool TotalDeduccionesSpecified;
        [XmlAttribute] public decimal TotalOtrosPagos;
        [XmlIgnore] public bool TotalOtrosPagosSpecified;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaEmisor
    {
        public NominaEmisorEntidadSNCF EntidadSNCF;
        [XmlAttribute] public string Curp;
        [XmlAttribute] public string RegistroPatronal;
        [XmlAttribute] public string RfcPatronOrigen;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaEmisorEntidadSNCF
    {
        [XmlAttribute] public c_OrigenRecurso OrigenRecurso;
        [XmlAttribute] public decimal MontoRecursoPropio;
        [XmlIgnore] public bool MontoRecursoPropioSpecified;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaReceptor
    {
        [XmlElement("SubContratacion")] public NominaReceptorSubContratacion[] SubContratacion;
        [XmlAttribute] public string Curp;
        [XmlAttribute] public string NumSeguridadSocial;
        [XmlAttribute(DataType = "date")] public DateTime FechaInicioRelLaboral;
        [XmlIgnore] public bool FechaInicioRelLaboralSpecified;
        [XmlAttribute] public string Antigüedad;
        [XmlAttribute] public c_TipoContrato TipoContrato;
        [XmlAttribute] public NominaReceptorSindicalizado Sindicalizado;
        [XmlIgnore] public bool SindicalizadoSpecified;
        [XmlAttribute] public c_TipoJornada TipoJornada;
        [XmlIgnore] public bool TipoJornadaSpecified;
        [XmlAttribute] public c_TipoRegimen TipoRegimen;
        [XmlAttribute] public string NumEmpleado;
        [XmlAttribute] public string Departamento;
        [XmlAttribute] public string Puesto;
        [XmlAttribute] public c_RiesgoPuesto RiesgoPuesto;
        [XmlIgnore] public bool RiesgoPuestoSpecified;
        [XmlAttribute] public c_PeriodicidadPago PeriodicidadPago;
        [XmlAttribute] public c_Banco Banco;
        [XmlIgnore] public bool BancoSpecified;
        [XmlAttribute] public string CuentaBancaria;
        [XmlAttribute] public decimal SalarioBaseCotApor;
        [XmlIgnore] public bool SalarioBaseCotAporSpecified;
        [XmlAttribute] public decimal SalarioDiarioIntegrado;
        [XmlIgnore] public bool SalarioDiarioIntegradoSpecified;
        [XmlAttribute] public string ClaveEntFed;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaReceptorSubContratacion
    {
        [XmlAttribute] public string RfcLabora;
        [XmlAttribute] public decimal PorcentajeTiempo;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaPercepciones
    {
        [XmlElement("Percepcion")] public NominaPercepcionesPercepcion[] Percepcion;
        public NominaPercepcionesJubilacionPensionRetiro JubilacionPensionRetiro;
        public NominaPercepcionesSeparacionIndemnizacion SeparacionIndemnizacion;
        [XmlAttribute] public decimal TotalSueldos;
        [XmlIgnore] public bool TotalSueldosSpecified;
        [XmlAttribute] public decimal TotalSeparacionIndemnizacion;
        [XmlIgnore] public bool TotalSeparacionIndemnizacionSpecified;
        [XmlAttribute] public decimal TotalJubilacionPensionRetiro;
        [XmlIgnore] public bool TotalJubilacionPensionRetiroSpecified;
        [XmlAttribute] public decimal TotalGravado;
        [XmlAttribute] public decimal TotalExento;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaPercepcionesPercepcion
    {
        public NominaPercepcionesPercepcionAccionesOTitulos AccionesOTitulos;
        [XmlElement("HorasExtra")] public NominaPercepcionesPercepcionHorasExtra[] HorasExtra;
        [XmlAttribute] public c_TipoPercepcion TipoPercepcion;
        [XmlAttribute] public string Clave;
        [XmlAttribute] public string Concepto;
        [XmlAttribute] public decimal ImporteGravado;
        [XmlAttribute] public decimal ImporteExento;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaPercepcionesPercepcionAccionesOTitulos
    {
        [XmlAttribute] public decimal ValorMercado;
        [XmlAttribute] public decimal PrecioAlOtorgarse;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaPercepcionesPercepcionHorasExtra
    {
        [XmlAttribute] public int Dias;
        [XmlAttribute] public c_TipoHoras TipoHoras;
        [XmlAttribute] public int HorasExtra;
        [XmlAttribute] public decimal ImportePagado;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaPercepcionesJubilacionPensionRetiro
    {
        [XmlAttribute] public decimal TotalUnaExhibicion;
        [XmlIgnore] public bool TotalUnaExhibicionSpecified;
        [XmlAttribute] public decimal TotalParcialidad;
        [XmlIgnore] public bool TotalParcialidadSpecified;
        [XmlAttribute] public decimal MontoDiario;
        [XmlIgnore] public bool MontoDiarioSpecified;
        [XmlAttribute] public decimal IngresoAcumulable;
        [XmlAttribute] public decimal IngresoNoAcumulable;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaPercepcionesSeparacionIndemnizacion
    {
        [XmlAttribute] public decimal TotalPagado;
        [XmlAttribute] public int NumAñosServicio;
        [XmlAttribute] public decimal UltimoSueldoMensOrd;
        [XmlAttribute] public decimal IngresoAcumulable;
        [XmlAttribute] public decimal IngresoNoAcumulable;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaDeducciones
    {
        [XmlElement("Deduccion")] public NominaDeduccionesDeduccion[] Deduccion;
        [XmlAttribute] public decimal TotalOtrasDeducciones;
        [XmlIgnore] public bool TotalOtrasDeduccionesSpecified;
        [XmlAttribute] public decimal TotalImpuestosRetenidos;
        [XmlIgnore] public bool TotalImpuestosRetenidosSpecified;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaDeduccionesDeduccion
    {
        [XmlAttribute] public c_TipoDeduccion TipoDeduccion;
        [XmlAttribute] public string Clave;
        [XmlAttribute] public string Concepto;
        [XmlAttribute] public decimal Importe;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaOtroPago
    {
        public NominaOtroPagoSubsidioAlEmpleo SubsidioAlEmpleo;
        public NominaOtroPagoCompensacionSaldosAFavor CompensacionSaldosAFavor;
        [XmlAttribute] public c_TipoOtroPago TipoOtroPago;
        [XmlAttribute] public string Clave;
        [XmlAttribute] public string Concepto;
        [XmlAttribute] public decimal Importe;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaOtroPagoSubsidioAlEmpleo
    {
        [XmlAttribute] public decimal SubsidioCausado;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaOtroPagoCompensacionSaldosAFavor
    {
        [XmlAttribute] public decimal SaldoAFavor;
        [XmlAttribute] public short Año;
        [XmlAttribute] public decimal RemanenteSalFav;
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/nomina12")]
    public class NominaIncapacidad
    {
        [XmlAttribute] public int DiasIncapacidad;
        [XmlAttribute] public c_TipoIncapacidad TipoIncapacidad;
        [XmlAttribute] public decimal ImporteMonetario;
        [XmlIgnore] public bool ImporteMonetarioSpecified;
    }
}
