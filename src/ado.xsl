<?xml version="1.0"?>
<!-- Turns the XML of the DataSet into the XML of an ADO Recordset of the table named TableName. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
	xmlns:s="uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882"
	xmlns:dt="uuid:C2F41010-65B3-11d1-A29F-00AA00C14882"
	xmlns:rs="urn:schemas-microsoft-com:rowset"
	xmlns:z="#RowsetSchema">

	<xsl:param name="TableName"/>

	<!-- The columns of each table: the first element of each name in its rows -->
	<xsl:key name="column" match="/*/*/*" use="concat(name(..), '|', name())"/>

	<xsl:template match="/">
		<xml>
			<s:Schema id="RowsetSchema">
				<s:ElementType name="row" content="eltOnly">
					<xsl:for-each select="/*/*[name() = $TableName]/*[generate-id() = generate-id(key('column', concat($TableName, '|', name()))[1])]">
						<s:AttributeType name="{name()}" rs:number="{position()}">
							<s:datatype dt:type="string"/>
						</s:AttributeType>
					</xsl:for-each>
					<s:extends type="rs:rowbase"/>
				</s:ElementType>
			</s:Schema>
			<rs:data>
				<xsl:for-each select="/*/*[name() = $TableName]">
					<z:row>
						<xsl:for-each select="*">
							<xsl:attribute name="{name()}"><xsl:value-of select="."/></xsl:attribute>
						</xsl:for-each>
					</z:row>
				</xsl:for-each>
			</rs:data>
		</xml>
	</xsl:template>

</xsl:stylesheet>
