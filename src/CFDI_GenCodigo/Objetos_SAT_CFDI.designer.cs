#pragma warning disable 1591

namespace CFDI_GenCodigo
{
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.sat.gob.mx/cfd/3")]
    public enum ComprobanteImpuestosRetencionImpuesto {
        
        /// <remarks/>
        ISR,
        
        /// <remarks/>
        IVA,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.sat.gob.mx/cfd/3")]
    public enum ComprobanteImpuestosTrasladoImpuesto {
        
        /// <remarks/>
        IVA,
        
        /// <remarks/>
        IEPS,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.sat.gob.mx/cfd/3")]
    public enum ComprobanteTipoDeComprobante {
        
        /// <remarks/>
        ingreso,
        
        /// <remarks/>
        egreso,
        
        /// <remarks/>
        traslado,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.sat.gob.mx/nomina12")]
    public enum NominaReceptorSindicalizado {
        
        /// <remarks/>
        Sí,
        
        /// <remarks/>
        No,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_Banco {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("")]
        Default,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("002")]
        Item002,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("006")]
        Item006,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("009")]
        Item009,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("012")]
        Item012,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("014")]
        Item014,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("019")]
        Item019,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("021")]
        Item021,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("030")]
        Item030,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("032")]
        Item032,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("036")]
        Item036,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("037")]
        Item037,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("042")]
        Item042,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("044")]
        Item044,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("058")]
        Item058,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("059")]
        Item059,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("060")]
        Item060,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("062")]
        Item062,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("072")]
        Item072,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("102")]
        Item102,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("103")]
        Item103,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("106")]
        Item106,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("108")]
        Item108,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("110")]
        Item110,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("112")]
        Item112,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("113")]
        Item113,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("116")]
        Item116,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("124")]
        Item124,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("126")]
        Item126,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("127")]
        Item127,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("128")]
        Item128,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("129")]
        Item129,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("130")]
        Item130,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("131")]
        Item131,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("132")]
        Item132,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("133")]
        Item133,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("134")]
        Item134,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("135")]
        Item135,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("136")]
        Item136,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("137")]
        Item137,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("138")]
        Item138,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("139")]
        Item139,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("140")]
        Item140,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("141")]
        Item141,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("143")]
        Item143,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("145")]
        Item145,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("166")]
        Item166,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("168")]
        Item168,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("600")]
        Item600,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("601")]
        Item601,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("602")]
        Item602,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("605")]
        Item605,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("606")]
        Item606,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("607")]
        Item607,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("608")]
        Item608,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("610")]
        Item610,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("614")]
        Item614,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("615")]
        Item615,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("616")]
        Item616,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("617")]
        Item617,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("618")]
        Item618,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("619")]
        Item619,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("620")]
        Item620,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("621")]
        Item621,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("622")]
        Item622,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("623")]
        Item623,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("626")]
        Item626,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("627")]
        Item627,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("628")]
        Item628,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("629")]
        Item629,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("630")]
        Item630,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("631")]
        Item631,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("632")]
        Item632,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("633")]
        Item633,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("634")]
        Item634,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("636")]
        Item636,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("637")]
        Item637,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("638")]
        Item638,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("640")]
        Item640,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("642")]
        Item642,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("646")]
        Item646,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("647")]
        Item647,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("648")]
        Item648,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("649")]
        Item649,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("651")]
        Item651,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("652")]
        Item652,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("653")]
        Item653,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("655")]
        Item655,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("656")]
        Item656,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("659")]
        Item659,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("901")]
        Item901,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("902")]
        Item902,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("670")]
        Item670,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_OrigenRecurso {
        
        /// <remarks/>
        IP,
        
        /// <remarks/>
        IF,
        
        /// <remarks/>
        IM,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_PeriodicidadPago {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("")]
        Default,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("01")]
        Item01,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("02")]
        Item02,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("03")]
        Item03,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("04")]
        Item04,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("05")]
        Item05,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("06")]
        Item06,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("07")]
        Item07,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("08")]
        Item08,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("09")]
        Item09,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("10")]
        Item10,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("99")]
        Item99,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_RiesgoPuesto {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("")]
        Default,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("3")]
        Item3,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("5")]
        Item5,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("99")]
        Item99,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_TipoContrato {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("")]
        Default,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("01")]
        Item01,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("02")]
        Item02,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("03")]
        Item03,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("04")]
        Item04,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("05")]
        Item05,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("06")]
        Item06,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("07")]
        Item07,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("08")]
        Item08,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("09")]
        Item09,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("10")]
        Item10,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("99")]
        Item99,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_TipoDeduccion {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("")]
        Default,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("001")]
        Item001,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("002")]
        Item002,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("003")]
        Item003,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("004")]
        Item004,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("005")]
        Item005,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("006")]
        Item006,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("007")]
        Item007,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("008")]
        Item008,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("009")]
        Item009,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("010")]
        Item010,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("011")]
        Item011,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("012")]
        Item012,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("013")]
        Item013,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("014")]
        Item014,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("015")]
        Item015,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("016")]
        Item016,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("017")]
        Item017,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("018")]
        Item018,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("019")]
        Item019,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("020")]
        Item020,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("021")]
        Item021,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("022")]
        Item022,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("023")]
        Item023,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("024")]
        Item024,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("025")]
        Item025,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("026")]
        Item026,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("027")]
        Item027,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("028")]
        Item028,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("029")]
        Item029,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("030")]
        Item030,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("031")]
        Item031,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("032")]
        Item032,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("033")]
        Item033,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("034")]
        Item034,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("035")]
        Item035,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("036")]
        Item036,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("037")]
        Item037,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("038")]
        Item038,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("039")]
        Item039,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("040")]
        Item040,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("041")]
        Item041,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("042")]
        Item042,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("043")]
        Item043,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("044")]
        Item044,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("045")]
        Item045,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("046")]
        Item046,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("047")]
        Item047,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("048")]
        Item048,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("049")]
        Item049,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("050")]
        Item050,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("051")]
        Item051,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("052")]
        Item052,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("053")]
        Item053,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("054")]
        Item054,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("055")]
        Item055,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("056")]
        Item056,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("057")]
        Item057,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("058")]
        Item058,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("059")]
        Item059,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("060")]
        Item060,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("061")]
        Item061,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("062")]
        Item062,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("063")]
        Item063,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("064")]
        Item064,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("065")]
        Item065,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("066")]
        Item066,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("067")]
        Item067,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("068")]
        Item068,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("069")]
        Item069,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("070")]
        Item070,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("071")]
        Item071,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("072")]
        Item072,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("073")]
        Item073,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("074")]
        Item074,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("075")]
        Item075,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("076")]
        Item076,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("077")]
        Item077,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("078")]
        Item078,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("079")]
        Item079,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("080")]
        Item080,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("081")]
        Item081,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("082")]
        Item082,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("083")]
        Item083,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("084")]
        Item084,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("085")]
        Item085,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("086")]
        Item086,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("087")]
        Item087,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("088")]
        Item088,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("089")]
        Item089,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("090")]
        Item090,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("091")]
        Item091,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("092")]
        Item092,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("093")]
        Item093,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("094")]
        Item094,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("095")]
        Item095,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("096")]
        Item096,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("097")]
        Item097,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("098")]
        Item098,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("099")]
        Item099,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("100")]
        Item100,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("101")]
        Item101,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("102")]
        Item102,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("103")]
        Item103,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("104")]
        Item104,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("105")]
        Item105,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("106")]
        Item106,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("107")]
        Item107,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_TipoHoras {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("")]
        Default,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("01")]
        Item01,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("02")]
        Item02,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("03")]
        Item03,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_TipoIncapacidad {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("")]
        Default,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("01")]
        Item01,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("02")]
        Item02,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("03")]
        Item03,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("04")]
        Item04,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_TipoJornada {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("")]
        Default,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("02")]
        Item02,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("03")]
        Item03,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("01")]
        Item01,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("04")]
        Item04,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("05")]
        Item05,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("06")]
        Item06,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("07")]
        Item07,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("08")]
        Item08,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("99")]
        Item99,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_TipoNomina {
        
        /// <remarks/>
        O,
        
        /// <remarks/>
        E,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_TipoOtroPago {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("")]
        Default,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("001")]
        Item001,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("002")]
        Item002,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("003")]
        Item003,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("004")]
        Item004,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("005")]
        Item005,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("006")]
        Item006,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("007")]
        Item007,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("008")]
        Item008,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("999")]
        Item999,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("009")]
        Item009,
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PruebasXSDTraductor", "1.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sat.gob.mx/cfd/catalogos/Nomina")]
    public enum c_TipoPercepcion {
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("")]
        Default,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("001")]
        Item001,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("002")]
        Item002,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("003")]
        Item003,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("004")]
        Item004,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("005")]
        Item005,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("006")]
        Item006,

        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("009")]
        Item009,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("010")]
        Item010,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("011")]
        Item011,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("012")]
        Item012,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("013")]
        Item013,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("014")]
        Item014,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("015")]
        Item015,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("019")]
        Item019,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("020")]
        Item020,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("021")]
        Item021,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("022")]
        Item022,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("023")]
        Item023,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("024")]
        Item024,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("025")]
        Item025,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("026")]
        Item026,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("027")]
        Item027,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("028")]
        Item028,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("029")]
        Item029,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("030")]
        Item030,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("031")]
        Item031,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("032")]
        Item032,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("033")]
        Item033,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("034")]
        Item034,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("035")]
        Item035,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("036")]
        Item036,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("037")]
        Item037,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("038")]
        Item038,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("039")]
        Item039,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("044")]
        Item044,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("045")]
        Item045,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("046")]
        Item046,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("047")]
        Item047,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("048")]
        Item048,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("049")]
        Item049,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("050")]
        Item050,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("051")]
        Item051,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("052")]
        Item052,
        
        /// <remarks/>
        [global::System.Xml.Serialization.XmlEnumAttribute("053")]
        Item053,
    }
}

#pragma warning restore 1591
