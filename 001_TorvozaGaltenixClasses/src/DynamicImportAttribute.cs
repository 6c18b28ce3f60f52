/*
 * Turns the field definitions held in a window cache into import attributes and writes imported
 * values into dynamic field records. Build walks the cache four levels deep, from flags through
 * groups and group elements down to fields. It creates one DynamicImportAttribute per field that
 * is neither GUI-only nor read-only, and all of them share the same field data manager and
 * project. Each attribute later receives values through DoImportData, which validates a value and
 * stores it in the record the manager holds for that field. The manager's Item must therefore be
 * set to the row being imported before any value is passed in.
 */
using System;
using Library;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using Vulcan;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class DynamicImportAttributeBuilder
    {
        public static __Array Build(WindowCache oCache, FieldDataManager oFM, Project oProject)
        {
            __Array aAtributes = new __Array();
            int nFlags = (int)ALen(oCache.Flags);
            // The collections are counted from 1 as ALen reports them, while __GetElement is
            // zero-based, which is why every level reads element n - 1.
            for (int nFlag = 1; nFlag <= nFlags; nFlag++)
            {
                FlagCache oFlag = (FlagCache) __Usual.ToObject(oCache.Flags.__GetElement(nFlag - 1));
                int nGroups = (int)ALen(oFlag.Groups);
                for (int nGroup = 1; nGroup <= nGroups; nGroup++)
                {
                    GroupCache oGroup = (GroupCache) __Usual.ToObject(oFlag.Groups.__GetElement(nGroup - 1));
                    int nGroupElements = (int)ALen(oGroup.Elements);
                    for (int nGroupElement = 1; nGroupElement <= nGroupElements; nGroupElement++)
                    {
                        GroupElementCache oGroupElement = (GroupElementCache) __Usual.ToObject(oGroup.Elements.__GetElement(nGroupElement - 1));
                        int nFields = (int)ALen(oGroupElement.Fields);
                        for (int nField = 1; nField <= nFields; nField++)
                        {
                            FieldCache oField = (FieldCache) __Usual.ToObject(oGroupElement.Fields.__GetElement(nField - 1));
                            if (oField.IsGui || oField.ReadOnly) //Ignora os campos GUIs e Read-Only
                                continue;
                            AAdd(aAtributes, new DynamicImportAttribute(oField, oFM, oProject));
                        }
                    }
                }
            }

            return aAtributes;
        }
    }

    public class DynamicImportAttribute : ImportAttribute
    {
        protected FieldDataManager oFM = null;
        protected FieldCache oField = null;

        public DynamicImportAttribute(FieldCache oField, FieldDataManager oFM, Project oProject)
            : base(oField.FieldGroupName, oProject)
        {
            this.oFM = oFM;
            this.oField = oField;
        }

        public virtual FieldCache FieldCache => oField;
        public virtual string FlagName => oField.GroupElement.Group.Flag.Name;
        public virtual string FlagNo => oField.GroupElement.Group.Flag.No;
        public override string Label
        {
            get
            {
                // Each label part is trimmed and stripped of colons; note that cGroupElement takes
                // the group's label and cGroup takes the group element's label.
                String cSoc = "";
                String cGroup = "";
                String cGroupElement = "";
                String cField = "";
                String cSocField = "";
                cSoc = StrTran(
                        AllTrim(
                            oField.GroupElement.Group.Flag.Label), ":", "");
                cGroupElement = StrTran(
                        AllTrim(
                            oField.GroupElement.Group.Label), ":", "");
                cGroup = StrTran(
                        AllTrim(
                            oField.GroupElement.Label), ":", "");
                cSocField = StrTran(
                        AllTrim(
                            oField.LabelWithPostfix), ":", "");

                // Empty parts are skipped without leaving a stray separator, but the field label
                // is appended only together with the group element label. For example, flag
                // "Data:", group "Main", element "Contact" and field "Phone" give "DATA - MAIN -
                // CONTACT - PHONE", while an empty element label gives "DATA - MAIN".
                cField = $"{cSoc}";
                if (!Empty(cGroupElement))
                {
                    if (!Empty(cField))
                        cField += " - ";
                    cField += cGroupElement;
                }
                if (!Empty(cGroup))
                {
                    if (!Empty(cField))
                        cField += " - ";
                    cField += $"{cGroup} - {cSocField}";
                }
                return cField.ToUpper();
            }
        }
        /// <summary>
        /// Key built from the field's four numbers, e.g. flag 2, group 1, element 3 and field 5
        /// give "dyn_2_1_3_5".
        /// </summary>
        public override string AttributeStringId => $"dyn_{oField.FlagNo}_{oField.GroupNo}_{oField.GroupElementNo}_{oField.FieldNo}";

        protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null)
        {
            // This is a reference comparison, so values are written only for the manager's current
            // item, and any other item object throws, even one for the same row.
            if ((object)oFM.Item != oItem)
            {
                throw new System.ApplicationException("Item must be assigned to field data manager");
            }

            // Maps the field's type code to the type that ValidateData checks against. Only list
            // fields pass their allowed values in aDataEnum, and any unmatched code, "X" included,
            // is validated as text.
            String cFieldType = "C";
            __Array aDataEnum = null;
            if (oField.Type == "R" && oField.GuiNum == 6)
                cFieldType = "C"; // Menu campo 6 é texto em msg (então, cFieldType vira "C")
            else if (oField.Type == "R") // Listagem
            {
                cFieldType = "S";
                aDataEnum = oField.DataEnum;
            }
            else if (oField.Type == "P")
                cFieldType = "D";
            else if (oField.Type == "l")
                cFieldType = "L";
            else if (oField.Type == "N")
                cFieldType = "N";
            else
                cFieldType = "C";

            if (oField.Type == "X")
            {
                if (!Empty(uValue))
                {
                    // Converte quebras de linha para o formato Html antes de salvã-las no db.
                    uValue = global::Library.Functions.Text2Html(global::Library.Functions.FromExcelToString(uValue));
                }
            }
            
            // ValidateData takes uValue by ref, so the value stored below can differ from the one
            // passed in.
            if (!ValidateData(ref uValue, cFieldType, aDataEnum))
                return true; // Retornando true, pois nao gera LOG
            
            DynamicFieldData pdbDynamicFieldData = oFM.Get(oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo);
            // A missing record is created only for a non-empty value, so importing an empty cell
            // never adds a record.
            if (Empty(pdbDynamicFieldData) && Empty(uValue))
                return true; // Retornando true, pois nao gera LOG
            
            if (Empty(pdbDynamicFieldData))
                pdbDynamicFieldData = oFM.Create(oField);

            // This checks the stored record's ReadOnly, which is separate from the definition's
            // ReadOnly flag that Build filters on.
            if (pdbDynamicFieldData.ReadOnly)
            {
                this.oLogger.LogErrCol(this, Galtenix.Language.Language.GetLang("LANG_FIELD_IS_READONLY"));
                return false; // Retorna false para LOGAR esta informação
            }
            
            // The unit arguments default to null, so a call without them clears any units already
            // stored on the record.
            pdbDynamicFieldData.Value = uValue;
            pdbDynamicFieldData.UnitType = cUType;
            pdbDynamicFieldData.UnitName = cUName;
            pdbDynamicFieldData.UnitPrefix = cUPrefix;
            return true;
        }
    }
}
