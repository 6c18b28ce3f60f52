// Stand-in for the EDM model server client (edmiNET): the server's query functions the code calls,
// each working on the parsed model of the query object (StepModel.cs). The writers' functions
// (galtenix Update…, Create…) take the rows of the caller's SQL query as one XML parameter
// (<params type="…"><row><field name="…">value</field>…</row><param>…</param></params>, made by
// the client's BuildXMLParams…), create or change the model's instances from them and write the
// changed segment files back. A row's columns that no attribute takes go into the property set
// "Pset_" + the row type's name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;

namespace edmiNET.edmiCOM
{
    public partial class RemoteQuery
    {
        /// <summary>The query schemas the stand-in holds.</summary>
        internal static readonly string[] QuerySchemas = { "IFCSegmentFunctions", "galtenix", "torvoza_edm" };

        private const string StructureZone = "galteNix_room_function_structure";

        /// <summary>The query functions, by "schema.function" (case ignored).</summary>
        private static readonly Dictionary<string, Func<RemoteQuery, List<object>, QueryResult>> Functions =
            new Dictionary<string, Func<RemoteQuery, List<object>, QueryResult>>(StringComparer.OrdinalIgnoreCase)
            {
                { "IFCSegmentFunctions.MergeSegments", (q, a) => q.MergeSegment(Convert.ToString(a[0]), Convert.ToString(a[1]), Convert.ToString(a[2])) },
                { "IFCSegmentFunctions.GetSegments", (q, a) => q.Segments() },
                { "IFCSegmentFunctions.DeleteSegment", (q, a) => q.DeleteSegment(Convert.ToInt32(a[0]), Convert.ToInt32(a[1])) },
                { "IFCSegmentFunctions.ExportSegment", (q, a) => q.ExportSegment(Convert.ToInt32(a[0]), Convert.ToInt32(a[1])) },
                { "galtenix.version_info", (q, a) => q.VersionInfo() },
                { "galtenix.GetTypeObjects", (q, a) => q.TypeObjects(Convert.ToString(a[0], CultureInfo.InvariantCulture)) },
                { "torvoza_edm.getAllProperties", (q, a) => q.AllProperties(Convert.ToString(a[0], CultureInfo.InvariantCulture)) },
                { "galtenix.UpdateOrCreateProject", (q, a) => q.Write(a, Project) },
                { "galtenix.UpdateOrCreateSpaceTypes", (q, a) => q.Write(a, SpaceTypes) },
                { "galtenix.UpdateOrCreateSpaces", (q, a) => q.Write(a, Spaces) },
                { "galtenix.UpdateOrCreateSpaceExtraDescriptions", (q, a) => q.Write(a, ExtraDescriptions) },
                { "galtenix.UpdateSpaceStructures", (q, a) => q.Write(a, SpaceStructures) },
                { "galtenix.WriteFunctionNumberToIfcSpace", (q, a) => q.FunctionNumberToSpace(Convert.ToInt32(a[0], CultureInfo.InvariantCulture), Convert.ToString(a[1])) },
                { "galtenix.UpdateOrCreateSpaceZoneMaps", (q, a) => q.Write(a, ZoneMaps("IfcSpace")) },
                { "galtenix.UpdateOrCreateSpaceTypeZoneMaps", (q, a) => q.Write(a, ZoneMaps("IfcSpaceType")) },
                { "galtenix.UpdateOrCreateIfcFurnitureTypes", (q, a) => q.Write(a, FurnitureTypes) },
                { "galtenix.UpdateIfcComponents", (q, a) => q.Write(a, Components) },
                { "galtenix.CreateUnitTypes", (q, a) => q.Write(a, w => w.Rows.ForEach(r => w.Unit(r, 0))) },
                { "galtenix.UpdateOrCreateRFPSpesifications", (q, a) => q.Write(a, Spec("IfcSpace", "Name")) },
                { "galtenix.UpdateOrCreateStdRFPSpecifications", (q, a) => q.Write(a, Spec("IfcSpaceType", "Name")) },
                { "galtenix.UpdateOrCreateTidaSystemSpecifications", (q, a) => q.Write(a, Spec("IfcRoot", "GlobalId")) },
                { "galtenix.UpdateOrCreateTidaComponentSpecifications", (q, a) => q.Write(a, Spec("IfcRoot", "GlobalId")) },
                { "galtenix.UpdateOrCreateArticleSpesifications", (q, a) => q.Write(a, Spec("IfcFurnitureType", "Tag")) },
                { "galtenix.UpdateOrCreateFunctionProgramSpesificationsZone", (q, a) => q.Write(a, Spec("IfcZone", "Name")) },
                { "galtenix.UpdateOrCreateFunctionProgramSpesificationsProject", (q, a) => q.Write(a, Spec("IfcProject", null)) },
                { "galtenix.UpdateOrCreateEquipment", (q, a) => q.Write(a, Equipment) },
                { "galtenix.LinkRfpToSpaceType", (q, a) => q.Change(a[0], "IfcSpace", "Name", (w, space) => LinkSpaceType(w, space, Convert.ToString(a[1]))) },
                { "galtenix.GetAttribValuesForId", (q, a) => q.Change(a[0], "IfcRoot", null, AttributeValues, false) },
                { "galtenix.SetAttribValue", (q, a) => q.Change(a[0], "IfcRoot", null, (w, inst) => SetAttribute(w, inst, Convert.ToString(a[1]), a[2])) },
                { "galtenix.DeepDelete", (q, a) => q.Change(a[0], "IfcRoot", null, (w, inst) => { w.Delete(inst); return null; }) },
                { "galtenix.CreateSpatialElement", (q, a) => q.Change(a[0], "IfcObjectDefinition", null, (w, parent) => CreateSpatialElement(w, parent, Convert.ToString(a[1]), Convert.ToString(a[2]), Convert.ToString(a[3]))) },
                { "galtenix.MoveSpacesToSpatialElement", (q, a) => q.Change(a[0], "IfcSpatialStructureElement", null, (w, element) => MoveSpaces(w, element, a.Skip(1).Take(a.Count - 2))) },
                { "galtenix.fix_equipment_containment", (q, a) => q.Change(a[0], "IfcSpatialStructureElement", null, FixContainment) },
            };

        /// <summary>The range of query schema versions the stand-in serves: highest, lowest.</summary>
        private QueryResult VersionInfo()
        {
            var result = new QueryResult();
            result.labels.AddRange(new[] { "max_version", "min_version" });
            result.AddRow(0, null, new[] { Cell.Of(13), Cell.Of(13) });
            return result;
        }

        /// <summary>The entity types of the model below entity (the article tree's "articles in BIM", the IFC configuration
        /// manager's subtypes): type name (upper case, as EDM names it) and the number of its instances.</summary>
        private QueryResult TypeObjects(string entity)
        {
            if (!CheckModel()) return Failed();
            var result = new QueryResult();
            result.labels.AddRange(new[] { "typeName", "count" });
            foreach (var type in StepModel.Load(ModelFolder).Instances.Values.Where(i => Ifc2x3Schema.IsSubtypeOf(i.Type, entity)).GroupBy(i => i.Type.ToUpperInvariant()).OrderBy(g => g.Key))
                result.AddRow(0, null, new[] { Cell.Of(type.Key), Cell.Of(type.Count()) });
            return result;
        }

        /// <summary>The properties of the instance's property sets (the instance by id, as 013 asks, or by GlobalId, as the IFC
        /// configuration manager asks): set, name, value (as text), unit and the query path that reads the property.</summary>
        private QueryResult AllProperties(string instance)
        {
            if (!CheckModel()) return Failed();
            var w = new Writer(StepModel.Load(ModelFolder), null);
            StepInstance inst;
            int instanceId;
            if (!int.TryParse(instance, NumberStyles.Integer, CultureInfo.InvariantCulture, out instanceId)) instanceId = w.Find("IfcRoot", "GlobalId", instance)?.Id ?? 0;
            if (!w.M.Instances.TryGetValue(instanceId, out inst))
            {
                SetError(ErrorInstanceNotFound, "Instance not found.");
                return Failed();
            }
            var result = new QueryResult();
            result.labels.AddRange(new[] { "GroupName", "Name", "Value_", "UnitType", "UnitName", "UnitPrefix", "path" });
            foreach (var set in w.Psets(inst))
                foreach (var prop in w.Members(set, "HasProperties").Where(p => p.Type == "IfcPropertySingleValue"))
                {
                    var v = w.M.Attribute(prop, "NominalValue");
                    var unit = w.Inst(w.M.Attribute(prop, "Unit"));
                    result.AddRow(0, null, new[] { w.Text(set, "Name"), w.Text(prop, "Name"), v.Kind == 'R' ? v.Real.ToString(CultureInfo.InvariantCulture) : v.Kind == 'I' ? v.Integer.ToString(CultureInfo.InvariantCulture) : v.Text,
                        unit == null ? null : w.Text(unit, "UnitType"), unit == null ? null : w.Text(unit, "Name"), unit == null ? null : w.Text(unit, "Prefix"),
                        string.Format("IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''{0}''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''{1}''')].NominalValue", w.Text(set, "Name"), w.Text(prop, "Name")) }.Select(t => Cell.Of(t ?? string.Empty)).ToArray());
                }
            return result;
        }

        /// <summary>A room's function number written into its space: the space's Name, by which the writers key spaces.</summary>
        private QueryResult FunctionNumberToSpace(int spaceId, string number)
        {
            if (!CheckModel()) return Failed();
            try
            {
                var m = StepModel.Load(ModelFolder);
                StepInstance inst;
                if (!m.Instances.TryGetValue(spaceId, out inst) || inst.Type != "IfcSpace")
                {
                    SetError(ErrorInstanceNotFound, "Instance not found.");
                    return Failed();
                }
                m.Set(inst, "Name", Writer.Str(number));
                m.Save(ModelFolder);
            }
            finally
            {
                StepModel.Forget(ModelFolder);
            }
            return new QueryResult();
        }

        /// <summary>
        /// Runs change on the instance of entity whose id (keyAttribute null) or keyAttribute is key, on the
        /// current model, and writes the model back (when write); its result (null: none) is the call's.
        /// </summary>
        private QueryResult Change(object key, string entity, string keyAttribute, Func<Writer, StepInstance, QueryResult> change, bool write = true)
        {
            if (!CheckModel()) return Failed();
            try
            {
                var w = new Writer(StepModel.Load(ModelFolder), null);
                StepInstance inst;
                if (keyAttribute != null) inst = w.Find(entity, keyAttribute, Convert.ToString(key));
                else if (!w.M.Instances.TryGetValue(Convert.ToInt32(key, CultureInfo.InvariantCulture), out inst) || !Ifc2x3Schema.IsSubtypeOf(inst.Type, entity)) inst = null;
                if (inst == null)
                {
                    SetError(ErrorInstanceNotFound, "Instance not found.");
                    return Failed();
                }
                var result = change(w, inst) ?? new QueryResult();
                if (write) w.M.Save(ModelFolder);
                return result;
            }
            catch (ArgumentException e)
            {
                SetError(Convert.ToInt32(e.ParamName, CultureInfo.InvariantCulture), e.Message);
                return Failed();
            }
            finally
            {
                if (write) StepModel.Forget(ModelFolder);
            }
        }

        /// <summary>The explicit attributes of an instance: name, value as text (unset: INDETERMINATE) and type (xpxSTRING, xpxINTEGER, xpxREAL, … ; unset: xpxSTRING).</summary>
        private static QueryResult AttributeValues(Writer w, StepInstance inst)
        {
            var result = new QueryResult();
            result.labels.AddRange(new[] { "name", "value", "type" });
            foreach (var name in Ifc2x3Schema.ExplicitAttributes(inst.Type))
            {
                var v = w.M.Attribute(inst, name);
                var kind = v == null ? '$' : v.Kind;
                var text = kind == 'S' || kind == 'E' ? v.Text : kind == 'I' ? v.Integer.ToString(CultureInfo.InvariantCulture) : kind == 'R' ? v.Real.ToString(CultureInfo.InvariantCulture)
                    : kind == '#' ? "#" + v.Integer : kind == 'L' ? "(" + v.Items.Count + ")" : "INDETERMINATE";
                var type = kind == 'I' ? "xpxINTEGER" : kind == 'R' ? "xpxREAL" : kind == 'E' ? "xpxENUMERATION" : kind == '#' ? "xpxINSTANCE" : kind == 'L' ? "xpxAGGREGATE" : "xpxSTRING";
                result.AddRow(inst.Id, null, new[] { Cell.Of(name), Cell.Of(text), Cell.Of(type) });
            }
            return result;
        }

        /// <summary>Sets an explicit attribute from a value, in the kind (and type) of the attribute's current value; an unset one takes the value's kind.</summary>
        private static QueryResult SetAttribute(Writer w, StepInstance inst, string name, object value)
        {
            var old = w.M.Attribute(inst, name);
            if (old == null) throw new ArgumentException("Attribute " + name + " is not an attribute of " + inst.Type + ".", ErrorUnknownAttribute.ToString());
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            var kind = old.Kind != '$' ? old.Kind : value is long ? 'I' : value is double ? 'R' : 'S';
            var v = kind == 'I' ? new StepValue { Kind = 'I', Integer = (long)Writer.Number(text) } : kind == 'R' ? new StepValue { Kind = 'R', Real = Writer.Number(text) }
                : kind == 'E' ? Writer.Enum(text.ToUpperInvariant()) : Writer.Str(text);
            v.TypeName = old.TypeName;
            w.M.Set(inst, name, v);
            return null;
        }

        /// <summary>A new spatial element of type (IfcSite, IfcBuilding, IfcBuildingStorey) below parent; the result is its id.</summary>
        private static QueryResult CreateSpatialElement(Writer w, StepInstance parent, string type, string name, string description)
        {
            if (!Ifc2x3Schema.IsSubtypeOf(type, "IfcSpatialStructureElement")) throw new ArgumentException("Entity " + type + " is not a spatial element.", ErrorUnknownEntity.ToString());
            var element = w.New(type, parent.Segment, name);
            w.M.Set(element, "Description", Writer.Str(description));
            w.M.Set(element, "CompositionType", Writer.Enum("ELEMENT"));
            w.Relate("IfcRelAggregates", "RelatingObject", parent, "RelatedObjects", element);
            var result = new QueryResult();
            result.labels.Add("id");
            result.AddRow(element.Id, null, new[] { Cell.Of(element.Id) });
            return result;
        }

        /// <summary>The spaces (ids) taken out of the elements they are parts of and made parts of element.</summary>
        private static QueryResult MoveSpaces(Writer w, StepInstance element, IEnumerable<object> spaceIds)
        {
            foreach (var id in spaceIds)
            {
                StepInstance space;
                if (!w.M.Instances.TryGetValue(Convert.ToInt32(id, CultureInfo.InvariantCulture), out space) || space.Type != "IfcSpace") continue;
                foreach (var relation in w.Rels("IfcRelAggregates", "RelatedObjects", space)) w.Detach(relation, "RelatedObjects", space);
                w.Relate("IfcRelAggregates", "RelatingObject", element, "RelatedObjects", space);
            }
            return null;
        }

        /// <summary>The space's type is the space type named type (out of its other space types).</summary>
        private static QueryResult LinkSpaceType(Writer w, StepInstance space, string type)
        {
            var spaceType = w.Find("IfcSpaceType", "Name", type);
            if (spaceType == null) throw new ArgumentException("Space type " + type + " not found.", ErrorInstanceNotFound.ToString());
            foreach (var relation in w.Rels("IfcRelDefinesByType", "RelatedObjects", space)) w.Detach(relation, "RelatedObjects", space);
            w.Relate("IfcRelDefinesByType", "RelatingType", spaceType, "RelatedObjects", space);
            return null;
        }

        /// <summary>
        /// The equipment of the space named by the parameter: per row as many furnishing elements of the
        /// furniture type tagged bimid (named article_name) as quantity says; those of other furniture types go.
        /// </summary>
        private static void Equipment(Writer w)
        {
            var space = w.Find("IfcSpace", "Name", Writer.Text(w.Params[0]));
            if (space == null) return;
            var present = w.Rels("IfcRelContainedInSpatialStructure", "RelatingStructure", space).SelectMany(r => w.Members(r, "RelatedElements"))
                .Where(e => e.Type == "IfcFurnishingElement").ToLookup(e => w.Rels("IfcRelDefinesByType", "RelatedObjects", e).Select(r => w.Inst(w.M.Attribute(r, "RelatingType"))).FirstOrDefault(t => t != null && t.Type == "IfcFurnitureType"));
            var wanted = w.Rows.Select(r => Tuple.Create(w.Find("IfcFurnitureType", "Tag", Writer.Text(r, "bimid")), r)).Where(t => t.Item1 != null).ToList();
            foreach (var group in present.Where(g => g.Key != null && wanted.All(t => t.Item1 != g.Key))) group.ToList().ForEach(w.Delete);
            foreach (var t in wanted)
            {
                var elements = present[t.Item1].ToList();
                int count = (int)Writer.Number(Writer.Text(t.Item2, "quantity"));
                elements.Skip(count).ToList().ForEach(w.Delete);
                for (int i = elements.Count; i < count; i++)
                {
                    var element = w.New("IfcFurnishingElement", space.Segment, Writer.Text(t.Item2, "article_name"));
                    w.M.Set(element, "ObjectPlacement", w.M.Attribute(space, "ObjectPlacement"));
                    w.Relate("IfcRelContainedInSpatialStructure", "RelatingStructure", space, "RelatedElements", element);
                    w.Relate("IfcRelDefinesByType", "RelatingType", t.Item1, "RelatedObjects", element);
                }
            }
        }

        /// <summary>
        /// The equipment (furnishing, distribution and proxy elements) held by element or the elements below it
        /// outside a space, put into the space below it whose footprint holds the equipment's placement.
        /// </summary>
        private static QueryResult FixContainment(Writer w, StepInstance element)
        {
            var below = new List<StepInstance> { element };
            for (int i = 0; i < below.Count; i++)
                below.AddRange(w.Rels("IfcRelAggregates", "RelatingObject", below[i]).SelectMany(r => w.Members(r, "RelatedObjects")).Except(below).ToList());
            var spaces = below.Where(s => s.Type == "IfcSpace").Select(s => Tuple.Create(s, w.Footprint(s))).Where(s => s.Item2.Count > 2).ToList();
            foreach (var relation in below.Where(s => s.Type != "IfcSpace").SelectMany(s => w.Rels("IfcRelContainedInSpatialStructure", "RelatingStructure", s)).ToList())
                foreach (var item in w.Members(relation, "RelatedElements").Where(e => new[] { "IfcFurnishingElement", "IfcDistributionElement", "IfcBuildingElementProxy" }.Any(t => Ifc2x3Schema.IsSubtypeOf(e.Type, t))))
                {
                    var at = w.World(w.Inst(w.M.Attribute(item, "ObjectPlacement")), 0, 0);
                    var space = spaces.FirstOrDefault(s => Writer.Inside(s.Item2, at));
                    if (space == null) continue;
                    w.Detach(relation, "RelatedElements", item);
                    w.Relate("IfcRelContainedInSpatialStructure", "RelatingStructure", space.Item1, "RelatedElements", item);
                }
            return null;
        }

        /// <summary>Runs a writer on the current model with the XML parameter of the call and writes the model back.</summary>
        private QueryResult Write(List<object> args, Action<Writer> write)
        {
            if (!CheckModel()) return Failed();
            try
            {
                var w = new Writer(StepModel.Load(ModelFolder), XElement.Parse(Convert.ToString(args[0])));
                write(w);
                w.M.Save(ModelFolder);
            }
            finally
            {
                StepModel.Forget(ModelFolder);
            }
            return new QueryResult();
        }

        private static void Project(Writer w)
        {
            foreach (var row in w.Rows)
            {
                var project = w.Find("IfcProject", null, null) ?? w.New("IfcProject", 0, Writer.Text(row, "name"));
                w.M.Set(project, "LongName", Writer.Str(Writer.Text(row, "name")));
                // 0 is sent when the planned area is not updated
                var area = Writer.Number(Writer.Text(row, "programmed_area_gross"));
                if (area != 0) w.SetProperty(project, w.PsetName, "programmed_area_gross", Writer.Typed("IFCAREAMEASURE", new StepValue { Kind = 'R', Real = area }));
            }
        }

        private static void SpaceTypes(Writer w)
        {
            foreach (var row in w.Rows)
            {
                var key = Writer.Text(row, "room_func_no");
                var type = w.Find("IfcSpaceType", "Name", key);
                if (type == null)
                {
                    type = w.New("IfcSpaceType", 0, key);
                    w.M.Set(type, "PredefinedType", Writer.Enum("USERDEFINED"));
                }
                w.Fill(type, row, "room_func_no:", "name:ElementType", "description:Description");
            }
        }

        /// <summary>Parameters: spaces in the zones of their room levels, only create new spaces, only update existing ones.</summary>
        private static void Spaces(Writer w)
        {
            bool zones = w.Flag(0), onlyCreate = w.Flag(1), onlyUpdate = w.Flag(2);
            foreach (var row in w.Rows)
            {
                var key = Writer.Text(row, "func_no");
                var space = w.Find("IfcSpace", "Name", key);
                if (space == null ? onlyUpdate : onlyCreate) continue;
                if (space == null)
                {
                    space = w.New("IfcSpace", 0, key);
                    w.M.Set(space, "CompositionType", Writer.Enum("ELEMENT"));
                    w.M.Set(space, "InteriorOrExteriorSpace", Writer.Enum("INTERNAL"));
                    var storey = w.Find("IfcBuildingStorey", null, null);
                    if (storey != null) w.Relate("IfcRelAggregates", "RelatingObject", storey, "RelatedObjects", space);
                }
                w.Fill(space, row, "func_no:", "name:LongName", "description:Description", "room_level_full_no:", "r:", "g:", "b:", "a:");
                if (zones) w.Group(space, Writer.Text(row, "room_level_full_no"), StructureZone);
            }
        }

        private static void ExtraDescriptions(Writer w)
        {
            foreach (var row in w.Rows)
            {
                var space = w.Find("IfcSpace", "Name", Writer.Text(row, "room_func_no"));
                if (space != null) w.SetProperty(space, w.PsetName, Writer.Text(row, "name"), Writer.Typed("IFCTEXT", Writer.Str(Writer.Text(row, "data_value") ?? string.Empty)));
            }
        }

        /// <summary>The room levels as zones (parameter: zones), each in the zone of its parent level.</summary>
        private static void SpaceStructures(Writer w)
        {
            if (!w.Flag(0)) return;
            foreach (var row in w.Rows)
            {
                var zone = w.Zone(Writer.Text(row, "full_no"), StructureZone);
                w.M.Set(zone, "Description", Writer.Str(Writer.Text(row, "name")));
                w.Group(zone, Writer.Text(row, "full_parent_no"), StructureZone);
            }
        }

        /// <summary>Puts each space (type) into the zone of its row, out of the other zones of the row's zone type.</summary>
        private static Action<Writer> ZoneMaps(string entity)
        {
            return w =>
            {
                foreach (var row in w.Rows)
                {
                    var item = w.Find(entity, "Name", Writer.Text(row, "room_func_no"));
                    if (item != null) w.Group(item, Writer.Text(row, "zone"), Writer.Text(row, "zone_type"));
                }
            };
        }

        private static void FurnitureTypes(Writer w)
        {
            foreach (var row in w.Rows)
            {
                var key = Writer.Text(row, "bim_id") ?? Writer.Text(row, "article_func_no");
                var type = w.Find("IfcFurnitureType", "Tag", key);
                if (type == null)
                {
                    type = w.New("IfcFurnitureType", 0, null);
                    w.M.Set(type, "Tag", Writer.Str(key));
                    w.M.Set(type, "AssemblyPlace", Writer.Enum("NOTDEFINED"));
                }
                w.Fill(type, row, "bim_id:", "article_func_no:ElementType", "name:Name");
            }
        }

        /// <summary>Updates the model's instances (by GlobalId) that a component was imported from.</summary>
        private static void Components(Writer w)
        {
            foreach (var row in w.Rows)
                foreach (var guid in Writer.Items(row["guids"]))
                {
                    var element = w.Find("IfcRoot", "GlobalId", guid);
                    if (element != null) w.Fill(element, row, "guids:", "component_number:Tag", "name:Name", "description:Description");
                }
        }

        /// <summary>
        /// Spec data of the instances whose keyAttribute is the key parameter (or one of its list;
        /// the model's project when keyAttribute is null): the property sets the second parameter
        /// lists are removed, then the rows' properties are written into their sets.
        /// </summary>
        private static Action<Writer> Spec(string entity, string keyAttribute)
        {
            return w =>
            {
                var keys = Writer.Items(w.Params[0]);
                var flags = Writer.Items(w.Params[1]);
                var targets = keyAttribute == null ? new[] { w.Find(entity, null, null) } : keys.Select(k => w.Find(entity, keyAttribute, k));
                foreach (var target in targets.Where(t => t != null).ToList())
                {
                    w.DeletePsets(target, flags);
                    foreach (var row in w.Rows)
                    {
                        var type = Writer.Text(row, "field_type");
                        var valueType = Writer.Text(row, "ifc_value_type");
                        var value = type == "L" ? Writer.Typed(valueType ?? "IFCBOOLEAN", Writer.Enum(Writer.Text(row, "logical_data") == "true" ? "T" : "F"))
                            : type == "N" ? Writer.Typed(valueType ?? "IFCREAL", new StepValue { Kind = 'R', Real = Writer.Number(Writer.Text(row, "numeric_data")) })
                            : Writer.Typed(valueType ?? "IFCLABEL", Writer.Str(Writer.Text(row, "text_data") ?? string.Empty));
                        w.SetProperty(target, Writer.Text(row, "pset_name"), Writer.Text(row, "property_name"), value, w.Unit(row, target.Segment), Writer.Text(row, "property_desc"));
                    }
                }
            };
        }

        /// <summary>The model being changed, the rows and parameters of the call, and the changes the writers share.</summary>
        private sealed class Writer
        {
            public readonly StepModel M;
            public readonly string PsetName;
            public readonly List<Dictionary<string, XElement>> Rows = new List<Dictionary<string, XElement>>();
            public readonly List<XElement> Params = new List<XElement>();

            public Writer(StepModel model, XElement xml)
            {
                M = model;
                if (xml == null) return;
                var type = (string)xml.Attribute("type") ?? string.Empty;
                PsetName = "Pset_" + type.Substring(type.LastIndexOf('.') + 1);
                foreach (var row in xml.Elements("row"))
                {
                    var fields = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
                    foreach (var field in row.Elements("field")) fields[(string)field.Attribute("name")] = field;
                    Rows.Add(fields);
                }
                Params.AddRange(xml.Elements("param"));
            }

            public static string Text(XElement e)
            {
                return e == null || (string)e.Attribute("null") == "true" ? null : e.Value;
            }

            public static string Text(Dictionary<string, XElement> row, string name)
            {
                XElement e;
                return row.TryGetValue(name, out e) ? Text(e) : null;
            }

            /// <summary>The items of a list value, or the value itself.</summary>
            public static List<string> Items(XElement e)
            {
                if (e != null && e.Elements("item").Any()) return e.Elements("item").Select(Text).Where(t => t != null).ToList();
                var text = Text(e);
                return text == null ? new List<string>() : new List<string> { text };
            }

            public bool Flag(int i)
            {
                return i < Params.Count && Text(Params[i]) == "true";
            }

            public static decimal Number(string text)
            {
                decimal d;
                return decimal.TryParse((text ?? string.Empty).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }

            public static StepValue Str(string text)
            {
                return text == null ? new StepValue { Kind = '$' } : new StepValue { Kind = 'S', Text = text };
            }

            public static StepValue Enum(string text)
            {
                return text == null ? new StepValue { Kind = '$' } : new StepValue { Kind = 'E', Text = text };
            }

            public static StepValue Typed(string type, StepValue value)
            {
                value.TypeName = type.ToUpperInvariant();
                return value;
            }

            private static StepValue Ref(StepInstance inst)
            {
                return new StepValue { Kind = '#', Integer = inst.Id };
            }

            public StepInstance Inst(StepValue v)
            {
                StepInstance inst;
                return v != null && v.Kind == '#' && M.Instances.TryGetValue((int)v.Integer, out inst) ? inst : null;
            }

            /// <summary>The text of a string or enumeration attribute (null when unset).</summary>
            public string Text(StepInstance inst, string attribute)
            {
                var v = M.Attribute(inst, attribute);
                return v != null && (v.Kind == 'S' || v.Kind == 'E') ? v.Text : null;
            }

            public List<StepInstance> Members(StepInstance inst, string attribute)
            {
                var v = M.Attribute(inst, attribute);
                return v == null || v.Kind != 'L' ? new List<StepInstance>() : v.Items.Select(Inst).Where(i => i != null).ToList();
            }

            /// <summary>The first instance of entity (or a subtype) whose attribute is value (any when attribute is null).</summary>
            public StepInstance Find(string entity, string attribute, string value)
            {
                return M.Instances.Values.Where(i => Ifc2x3Schema.IsSubtypeOf(i.Type, entity) && (attribute == null || Text(i, attribute) == value)).OrderBy(i => i.Id).FirstOrDefault();
            }

            /// <summary>The relations of entity whose attribute refers to inst.</summary>
            public List<StepInstance> Rels(string entity, string attribute, StepInstance inst)
            {
                return M.Instances.Values.Where(i => Ifc2x3Schema.IsSubtypeOf(i.Type, entity) && StepModel.Refers(M.Attribute(i, attribute), inst.Id)).OrderBy(i => i.Id).ToList();
            }

            /// <summary>A new instance with a new GlobalId, the segment's owner history and name.</summary>
            public StepInstance New(string entity, int segment, string name)
            {
                var history = M.Instances.Values.Where(i => i.Segment == segment && i.Type == "IfcOwnerHistory").OrderBy(i => i.Id).FirstOrDefault();
                var guid = new BigInteger(Guid.NewGuid().ToByteArray().Concat(new byte[] { 0 }).ToArray());
                var chars = new char[22];
                for (int i = 21; i >= 0; i--, guid /= 64) chars[i] = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$"[(int)(guid % 64)];
                return M.Add(entity, segment, Str(new string(chars)), history == null ? Str(null) : Ref(history), Str(name));
            }

            public void Append(StepInstance owner, string attribute, StepInstance item)
            {
                var v = M.Attribute(owner, attribute);
                M.Set(owner, attribute, new StepValue { Kind = 'L', Items = (v != null && v.Kind == 'L' ? v.Items : new List<StepValue>()).Concat(new[] { Ref(item) }).ToList() });
            }

            /// <summary>Takes item out of the list attribute of the relation; a relation left without items is removed.</summary>
            public void Detach(StepInstance relation, string attribute, StepInstance item)
            {
                var items = M.Attribute(relation, attribute).Items.Where(i => !(i.Kind == '#' && i.Integer == item.Id)).ToList();
                M.Set(relation, attribute, new StepValue { Kind = 'L', Items = items });
                if (items.Count == 0 && Ifc2x3Schema.IsSubtypeOf(relation.Type, "IfcRelationship")) M.Remove(relation);
            }

            /// <summary>Adds item to the list attribute of the relation of entity from owner (made when there is none in item's segment).</summary>
            public void Relate(string entity, string ownerAttribute, StepInstance owner, string listAttribute, StepInstance item)
            {
                var relation = Rels(entity, ownerAttribute, owner).FirstOrDefault(r => r.Segment == item.Segment);
                if (relation == null)
                {
                    relation = New(entity, item.Segment, null);
                    M.Set(relation, ownerAttribute, Ref(owner));
                }
                if (!StepModel.Refers(M.Attribute(relation, listAttribute), item.Id)) Append(relation, listAttribute, item);
            }

            /// <summary>
            /// Removes inst, takes it out of the lists that hold it and removes the relations it was the
            /// relating side of (or left without items), then what only removed instances referred to
            /// (placements, shapes, property sets; not objects, types or relations).
            /// </summary>
            public void Delete(StepInstance inst)
            {
                var gone = new List<StepInstance> { inst };
                for (int i = 0; i < gone.Count; i++)
                {
                    var x = gone[i];
                    M.Remove(x);
                    foreach (var other in M.Instances.Values.Where(o => o.Values.Any(v => StepModel.Refers(v, x.Id))).ToList())
                        foreach (var name in Ifc2x3Schema.ExplicitAttributes(other.Type).Where(a => StepModel.Refers(M.Attribute(other, a), x.Id)))
                        {
                            if (M.Attribute(other, name).Kind == 'L') Detach(other, name, x);
                            else if (Ifc2x3Schema.IsSubtypeOf(other.Type, "IfcRelationship")) M.Remove(other);
                            else M.Set(other, name, null);
                            if (!M.Instances.ContainsKey(other.Id)) { gone.Add(other); break; }
                        }
                    foreach (var owned in x.Values.SelectMany(Refs).Distinct().Select(id => { StepInstance o; return M.Instances.TryGetValue(id, out o) ? o : null; })
                        .Where(o => o != null && !Ifc2x3Schema.IsSubtypeOf(o.Type, "IfcObjectDefinition") && !Ifc2x3Schema.IsSubtypeOf(o.Type, "IfcRelationship")).ToList())
                        if (!gone.Contains(owned) && !M.Instances.Values.Any(o => o.Values.Any(v => StepModel.Refers(v, owned.Id)))) gone.Add(owned);
                }
            }

            private static IEnumerable<int> Refs(StepValue v)
            {
                return v.Kind == '#' ? new[] { (int)v.Integer } : v.Kind == 'L' ? v.Items.SelectMany(Refs) : Enumerable.Empty<int>();
            }

            /// <summary>The point (x, y) of placement (an IfcLocalPlacement, or an IfcAxis2Placement) in world x, y.</summary>
            public decimal[] World(StepInstance placement, decimal x, decimal y)
            {
                if (placement == null) return new[] { x, y };
                if (placement.Type == "IfcLocalPlacement")
                {
                    var p = World(Inst(M.Attribute(placement, "RelativePlacement")), x, y);
                    return World(Inst(M.Attribute(placement, "PlacementRelTo")), p[0], p[1]);
                }
                var at = Inst(M.Attribute(placement, "Location"));
                var dir = Inst(M.Attribute(placement, "RefDirection"));
                var o = at == null ? new List<decimal>() : Numbers(M.Attribute(at, "Coordinates"));
                var d = dir == null ? new List<decimal> { 1, 0 } : Numbers(M.Attribute(dir, "DirectionRatios"));
                var length = (decimal)Math.Sqrt((double)(d[0] * d[0] + d[1] * d[1]));
                if (length == 0) length = 1;
                return new[] { o.ElementAtOrDefault(0) + (x * d[0] - y * d[1]) / length, o.ElementAtOrDefault(1) + (x * d[1] + y * d[0]) / length };
            }

            private static List<decimal> Numbers(StepValue v)
            {
                return v == null || v.Kind != 'L' ? new List<decimal>() : v.Items.Select(i => i.Kind == 'R' ? i.Real : i.Integer).ToList();
            }

            /// <summary>The outline in world x, y of a product's extruded shapes (rectangle or polyline profiles) or bounding boxes.</summary>
            public List<decimal[]> Footprint(StepInstance product)
            {
                var outline = new List<decimal[]>();
                var shape = Inst(M.Attribute(product, "Representation"));
                var placement = Inst(M.Attribute(product, "ObjectPlacement"));
                foreach (var item in (shape == null ? new List<StepInstance>() : Members(shape, "Representations")).SelectMany(r => Members(r, "Items")))
                {
                    var profile = Inst(M.Attribute(item, "SweptArea"));
                    List<decimal[]> points;
                    if (item.Type == "IfcBoundingBox")
                    {
                        var c = Numbers(M.Attribute(Inst(M.Attribute(item, "Corner")), "Coordinates"));
                        decimal dx = M.Attribute(item, "XDim").Real, dy = M.Attribute(item, "YDim").Real;
                        points = new List<decimal[]> { new[] { c[0], c[1] }, new[] { c[0] + dx, c[1] }, new[] { c[0] + dx, c[1] + dy }, new[] { c[0], c[1] + dy } };
                    }
                    else if (profile != null && profile.Type == "IfcRectangleProfileDef")
                    {
                        decimal dx = M.Attribute(profile, "XDim").Real / 2, dy = M.Attribute(profile, "YDim").Real / 2;
                        points = new[] { new[] { -dx, -dy }, new[] { dx, -dy }, new[] { dx, dy }, new[] { -dx, dy } }.Select(p => World(Inst(M.Attribute(profile, "Position")), p[0], p[1])).ToList();
                    }
                    else if (profile != null && profile.Type == "IfcArbitraryClosedProfileDef")
                        points = Members(Inst(M.Attribute(profile, "OuterCurve")), "Points").Select(p => Numbers(M.Attribute(p, "Coordinates"))).Select(c => new[] { c[0], c[1] }).ToList();
                    else continue;
                    var position = Inst(M.Attribute(item, "Position"));
                    outline.AddRange(points.Select(p => World(position, p[0], p[1])).Select(p => World(placement, p[0], p[1])));
                    break;
                }
                return outline;
            }

            /// <summary>Whether point lies inside the polygon (ray crossing).</summary>
            public static bool Inside(List<decimal[]> polygon, decimal[] point)
            {
                bool inside = false;
                for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
                    if ((polygon[i][1] > point[1]) != (polygon[j][1] > point[1])
                        && point[0] < (polygon[j][0] - polygon[i][0]) * (point[1] - polygon[i][1]) / (polygon[j][1] - polygon[i][1]) + polygon[i][0]) inside = !inside;
                return inside;
            }

            public StepInstance Zone(string name, string objectType)
            {
                var zone = M.Instances.Values.Where(i => i.Type == "IfcZone" && Text(i, "Name") == name && Text(i, "ObjectType") == objectType).OrderBy(i => i.Id).FirstOrDefault();
                if (zone == null)
                {
                    zone = New("IfcZone", 0, name);
                    M.Set(zone, "ObjectType", Str(objectType));
                }
                return zone;
            }

            /// <summary>Puts item into the zone named zone (none: null) of objectType, out of the other zones of that type.</summary>
            public void Group(StepInstance item, string zone, string objectType)
            {
                foreach (var relation in Rels("IfcRelAssignsToGroup", "RelatedObjects", item))
                {
                    var group = Inst(M.Attribute(relation, "RelatingGroup"));
                    if (group != null && Text(group, "ObjectType") == objectType && Text(group, "Name") != zone) Detach(relation, "RelatedObjects", item);
                }
                if (zone != null) Relate("IfcRelAssignsToGroup", "RelatingGroup", Zone(zone, objectType), "RelatedObjects", item);
            }

            /// <summary>The property sets of an object (by IfcRelDefinesByProperties) or of a type object (HasPropertySets).</summary>
            public List<StepInstance> Psets(StepInstance inst)
            {
                if (Ifc2x3Schema.IsSubtypeOf(inst.Type, "IfcTypeObject")) return Members(inst, "HasPropertySets");
                return Rels("IfcRelDefinesByProperties", "RelatedObjects", inst).Select(r => Inst(M.Attribute(r, "RelatingPropertyDefinition")))
                    .Where(p => p != null && Ifc2x3Schema.IsSubtypeOf(p.Type, "IfcPropertySet")).ToList();
            }

            public void SetProperty(StepInstance inst, string pset, string name, StepValue value, StepValue unit = null, string description = null)
            {
                var set = Psets(inst).FirstOrDefault(p => Text(p, "Name") == pset);
                if (set == null)
                {
                    set = New("IfcPropertySet", inst.Segment, pset);
                    M.Set(set, "HasProperties", new StepValue { Kind = 'L', Items = new List<StepValue>() });
                    if (Ifc2x3Schema.IsSubtypeOf(inst.Type, "IfcTypeObject")) Append(inst, "HasPropertySets", set);
                    else Relate("IfcRelDefinesByProperties", "RelatingPropertyDefinition", set, "RelatedObjects", inst);
                }
                var prop = Members(set, "HasProperties").FirstOrDefault(p => Text(p, "Name") == name);
                if (prop == null)
                {
                    prop = M.Add("IfcPropertySingleValue", set.Segment, Str(name));
                    Append(set, "HasProperties", prop);
                }
                M.Set(prop, "Description", Str(description));
                M.Set(prop, "NominalValue", value);
                M.Set(prop, "Unit", unit);
            }

            /// <summary>Removes the property sets named in names from the instance.</summary>
            public void DeletePsets(StepInstance inst, List<string> names)
            {
                foreach (var set in Psets(inst).Where(p => names.Contains(Text(p, "Name"))))
                {
                    if (Ifc2x3Schema.IsSubtypeOf(inst.Type, "IfcTypeObject")) Detach(inst, "HasPropertySets", set);
                    foreach (var relation in Rels("IfcRelDefinesByProperties", "RelatingPropertyDefinition", set)) Detach(relation, "RelatedObjects", inst);
                    if (Rels("IfcRelDefinesByProperties", "RelatingPropertyDefinition", set).Count > 0) continue;
                    Members(set, "HasProperties").ForEach(M.Remove);
                    M.Remove(set);
                }
            }

            /// <summary>Sets the columns of row mapped ("column:Attribute"; "column:" skips it) on inst, the others into the row type's property set.</summary>
            public void Fill(StepInstance inst, Dictionary<string, XElement> row, params string[] map)
            {
                var attributes = Ifc2x3Schema.ExplicitAttributes(inst.Type);
                foreach (var field in row)
                {
                    var mapped = map.Select(m => m.Split(':')).FirstOrDefault(m => string.Equals(m[0], field.Key, StringComparison.OrdinalIgnoreCase));
                    var text = Text(field.Value);
                    if (mapped != null && mapped[1].Length == 0) continue;
                    if (mapped != null && attributes.Contains(mapped[1])) M.Set(inst, mapped[1], Str(text));
                    else if (text != null) SetProperty(inst, PsetName, field.Key, Typed("IFCLABEL", Str(text)));
                }
            }

            /// <summary>The SI unit of the row's ifc_unit_enum, ifc_si_unit_name and ifc_si_prefix in segment (made when missing); null without a unit name.</summary>
            public StepValue Unit(Dictionary<string, XElement> row, int segment)
            {
                string type = Text(row, "ifc_unit_enum"), name = Text(row, "ifc_si_unit_name"), prefix = Text(row, "ifc_si_prefix");
                if (name == null) return null;
                var unit = M.Instances.Values.Where(i => i.Segment == segment && i.Type == "IfcSIUnit" && Text(i, "UnitType") == type && Text(i, "Name") == name && Text(i, "Prefix") == prefix).OrderBy(i => i.Id).FirstOrDefault()
                    ?? M.Add("IfcSIUnit", segment, new StepValue { Kind = '*' }, Enum(type), Enum(prefix), Enum(name));
                return Ref(unit);
            }
        }
    }
}
