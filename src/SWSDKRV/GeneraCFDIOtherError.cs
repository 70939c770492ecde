namespace SWSDKRV
{
    //Identificadores de los mensajes de Xmls/MensajesError.xml para las validaciones de OtrosPagos de Nómina 1.2
    public enum GeneraCFDIOtherError
    {
        /// <summary>
        /// Each value is a message id, so renumbering one shows a different message.
        /// </summary>
        EV_Error_ElementNonExistant = 127,
        EV_Error_OtrosPagosIncompletoComponent = 128,
        EV_Error_SaldoAFavorMenorThanRemanenteSaldoAFavor = 129,
        EV_Error_SubsidioAlEmpleoIncompletoComponent = 130,
        EV_Error_SubsidioCausado_OtroPago = 131,
        EV_Error_Rango_Importes = 132,
        EV_Error_AnioMenor_Compensacion = 133,
    }
}
