<?xml version="1.0" encoding="UTF-8"?>
<!-- Cadena original de CFDI 4.0 (Anexo 20): los valores de los atributos de cada nodo, en el orden del estándar,
     normalizados y separados por "|", entre "||" y "||". El Sello y el Certificado, el TimbreFiscalDigital y la
     Addenda no forman parte de ella. Los complementos van en el orden en que están escritos, salvo terceros,
     detallista y SPEI, que toman lo que su estándar toma. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:cfdi="http://www.sat.gob.mx/cfd/4"
  xmlns:tfd="http://www.sat.gob.mx/TimbreFiscalDigital" xmlns:terceros="http://www.sat.gob.mx/terceros"
  xmlns:detallista="http://www.sat.gob.mx/detallista" xmlns:spei="http://www.sat.gob.mx/spei">
  <xsl:output method="text" version="1.0" encoding="UTF-8" indent="no"/>
  <xsl:template match="/">|<xsl:apply-templates select="/cfdi:Comprobante"/>||</xsl:template>
  <xsl:template match="@*">|<xsl:value-of select="normalize-space(.)"/></xsl:template>
  <xsl:template match="*">
    <xsl:apply-templates select="@*[namespace-uri()='']"/>
    <xsl:apply-templates select="*"/>
  </xsl:template>
  <xsl:template match="cfdi:Comprobante">
    <xsl:apply-templates select="@Version"/><xsl:apply-templates select="@Serie"/><xsl:apply-templates select="@Folio"/>
    <xsl:apply-templates select="@Fecha"/><xsl:apply-templates select="@FormaPago"/><xsl:apply-templates select="@NoCertificado"/>
    <xsl:apply-templates select="@CondicionesDePago"/><xsl:apply-templates select="@SubTotal"/><xsl:apply-templates select="@Descuento"/>
    <xsl:apply-templates select="@Moneda"/><xsl:apply-templates select="@TipoCambio"/><xsl:apply-templates select="@Total"/>
    <xsl:apply-templates select="@TipoDeComprobante"/><xsl:apply-templates select="@Exportacion"/><xsl:apply-templates select="@MetodoPago"/>
    <xsl:apply-templates select="@LugarExpedicion"/><xsl:apply-templates select="@Confirmacion"/>
    <xsl:apply-templates select="*"/>
  </xsl:template>
  <xsl:template match="cfdi:Comprobante/cfdi:Impuestos">
    <xsl:apply-templates select="cfdi:Retenciones/cfdi:Retencion"/><xsl:apply-templates select="@TotalImpuestosRetenidos"/>
    <xsl:apply-templates select="cfdi:Traslados/cfdi:Traslado"/><xsl:apply-templates select="@TotalImpuestosTrasladados"/>
  </xsl:template>
  <xsl:template match="cfdi:Comprobante/cfdi:Impuestos/cfdi:Traslados/cfdi:Traslado">
    <xsl:apply-templates select="@Base"/><xsl:apply-templates select="@Impuesto"/><xsl:apply-templates select="@TipoFactor"/>
    <xsl:apply-templates select="@TasaOCuota"/><xsl:apply-templates select="@Importe"/>
  </xsl:template>
  <!-- terceros 1.1: de Parte sólo su InformacionAduanera -->
  <xsl:template match="terceros:Parte"><xsl:apply-templates select="*"/></xsl:template>
  <!-- detallista: los valores que su estándar toma, en su orden; los requeridos aunque falten -->
  <xsl:template match="detallista:detallista">
    <xsl:apply-templates select="@documentStructureVersion"/>
    <xsl:apply-templates select="detallista:orderIdentification/detallista:referenceIdentification" mode="texto"/>
    <xsl:apply-templates select="detallista:orderIdentification/detallista:ReferenceDate" mode="texto"/>|<xsl:value-of
      select="normalize-space(detallista:buyer/detallista:gln)"/>|<xsl:value-of
      select="normalize-space(detallista:seller/detallista:gln)"/>|<xsl:value-of
      select="normalize-space(detallista:seller/detallista:alternatePartyIdentification)"/>|<xsl:value-of
      select="normalize-space(detallista:totalAmount/detallista:Amount)"/>
    <xsl:apply-templates select="detallista:TotalAllowanceCharge/detallista:specialServicesType" mode="texto"/>
    <xsl:apply-templates select="detallista:TotalAllowanceCharge/detallista:Amount" mode="texto"/>
  </xsl:template>
  <xsl:template match="*" mode="texto">|<xsl:value-of select="normalize-space(.)"/></xsl:template>
  <xsl:template match="cfdi:Addenda|tfd:TimbreFiscalDigital|spei:Complemento_SPEI"/>
</xsl:stylesheet>
