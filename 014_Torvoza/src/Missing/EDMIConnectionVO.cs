using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Vulcan;
using edmiNET.edmiCOM;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// The EDMI connection's query members the VO code calls with Vulcan arrays and SQL queries:
    /// query functions with __Array arguments, the XML parameters of the model writers and query
    /// results as arrays.
    /// </summary>
    public static class EDMIConnectionVO
    {
        /// <summary>Runs a query function with the arguments of aArgs; errors are told by Success()/DebugQueryResult.</summary>
        public static QueryResult ExecuteQuerySimple(this EDMIConnection oConnection, string cSchema, string cFunction, __Array aArgs, bool lWrite)
        {
            return oConnection.ExecuteQueryWithArguments(cSchema, cFunction, _ToObjects(aArgs), lWrite, false);
        }

        /// <summary>As ExecuteQuerySimple, with the connection's session options as last argument.</summary>
        public static QueryResult ExecuteQuerySimpleWithSession(this EDMIConnection oConnection, string cSchema, string cFunction, __Array aArgs, bool lWrite)
        {
            return oConnection.ExecuteQueryWithArguments(cSchema, cFunction, _ToObjects(aArgs), lWrite, true);
        }

        /// <summary>The rows of the result as an array of rows, each the cells' texts in column order (empty when none).</summary>
        public static __Array GetQueryResultAsArray(this EDMIConnection oConnection, QueryResult oResult)
        {
            __Array aRows = new __Array();
            if (oResult == null || !oConnection.DebugQueryResult(oResult))
            {
                return aRows;
            }
            for (int nRow = 0; nRow < oResult.NumberOfRows; nRow++)
            {
                __Array aRow = new __Array();
                for (int nCol = 0; nCol < oResult.NumberOfColumns; nCol++)
                {
                    VulcanRTFuncs.Functions.AAdd(aRow, (__Usual)oResult.CellText(nRow, nCol));
                }
                VulcanRTFuncs.Functions.AAdd(aRows, new __Usual(aRow));
            }
            return aRows;
        }

        /// <summary>
        /// XML parameters of type cType with one row: the {name, value} pairs of aPairs.
        /// </summary>
        public static string BuildXMLParams(this EDMIConnection oConnection, string cType, __Array aPairs)
        {
            var aRow = new List<KeyValuePair<string, __Usual>>();
            for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen(aPairs); i++)
            {
                __Array aPair = (__Array)aPairs[i];
                aRow.Add(new KeyValuePair<string, __Usual>(VulcanRTFuncs.Functions.AsString(aPair[0]), aPair[1]));
            }
            return _Build(cType, new List<List<KeyValuePair<string, __Usual>>> { aRow }, new __Array());
        }

        /// <summary>
        /// XML parameters of type cType: one row per remaining row of qry (null: none), its columns
        /// by name, then the extra parameters of aExtraParams in order ({"LIST", array} is a list).
        /// Empty when the query failed.
        /// </summary>
        public static string BuildXMLParamsFromSQLQuery(this EDMIConnection oConnection, SQLQuery qry, string cType, __Array aExtraParams)
        {
            var aRows = new List<List<KeyValuePair<string, __Usual>>>();
            if (qry != null)
            {
                if (!qry.Success)
                {
                    return "";
                }
                while (!qry.EOF)
                {
                    var aRow = new List<KeyValuePair<string, __Usual>>();
                    for (int nCol = 1; nCol <= qry.FCount; nCol++)
                    {
                        aRow.Add(new KeyValuePair<string, __Usual>(qry.FieldName(nCol), qry.FieldGet(nCol)));
                    }
                    aRows.Add(aRow);
                    qry.Skip(1);
                }
            }
            return _Build(cType, aRows, aExtraParams);
        }

        private static string _Build(string cType, List<List<KeyValuePair<string, __Usual>>> aRows, __Array aExtraParams)
        {
            var oText = new StringWriter();
            using (var oXml = XmlWriter.Create(oText, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                oXml.WriteStartElement("params");
                oXml.WriteAttributeString("type", cType);
                foreach (var aRow in aRows)
                {
                    oXml.WriteStartElement("row");
                    foreach (var oField in aRow)
                    {
                        oXml.WriteStartElement("field");
                        oXml.WriteAttributeString("name", oField.Key);
                        _WriteValue(oXml, oField.Value);
                        oXml.WriteEndElement();
                    }
                    oXml.WriteEndElement();
                }
                for (int i = 0; aExtraParams != null && i < (int)VulcanRTFuncs.Functions.ALen(aExtraParams); i++)
                {
                    oXml.WriteStartElement("param");
                    _WriteValue(oXml, aExtraParams[i]);
                    oXml.WriteEndElement();
                }
                oXml.WriteEndElement();
            }
            return oText.ToString();
        }

        /// <summary>A value as text; nil as no text; {"LIST", array} (or an array, also a database array column) as its items.</summary>
        private static void _WriteValue(XmlWriter oXml, __Usual uValue)
        {
            if (uValue.IsNil)
            {
                oXml.WriteAttributeString("null", "true");
                return;
            }
            if (__Usual.ToObject(uValue) is System.Array)
            {
                uValue = new __Array(((System.Array)__Usual.ToObject(uValue)).Cast<object>().Select(o => new __Usual(o)).ToArray());
            }
            if (VulcanRTFuncs.Functions.IsArray(uValue))
            {
                __Array aValue = (__Array)uValue;
                if ((int)VulcanRTFuncs.Functions.ALen(aValue) == 2 && VulcanRTFuncs.Functions.IsString(aValue[0]) && (string)aValue[0] == "LIST")
                {
                    uValue = aValue[1];
                    aValue = VulcanRTFuncs.Functions.IsArray(uValue) ? (__Array)uValue : new __Array(uValue);
                }
                for (int i = 0; i < (int)VulcanRTFuncs.Functions.ALen(aValue); i++)
                {
                    oXml.WriteStartElement("item");
                    _WriteValue(oXml, aValue[i]);
                    oXml.WriteEndElement();
                }
                return;
            }
            oXml.WriteString(VulcanRTFuncs.Functions.IsLogic(uValue) ? ((bool)uValue ? "true" : "false") : VulcanRTFuncs.Functions.AsString(uValue));
        }

        private static object[] _ToObjects(__Array aArgs)
        {
            var aObjects = new List<object>();
            for (int i = 0; aArgs != null && i < (int)VulcanRTFuncs.Functions.ALen(aArgs); i++)
            {
                __Usual u = aArgs[i];
                aObjects.Add(u.IsNil ? null : VulcanRTFuncs.Functions.IsString(u) ? (object)(string)u : __Usual.ToObject(u));
            }
            return aObjects.ToArray();
        }
    }
}
