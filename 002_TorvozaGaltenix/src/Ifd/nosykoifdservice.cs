namespace Torvoza.Galtenix.Ifd {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeContextOwner", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public partial class removeContextOwnerRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string owner_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public removeContextOwnerRequest() {
        }
        
        public removeContextOwnerRequest(string context_guid, string owner_guid, string session_id) {
            this.context_guid = context_guid;
            this.owner_guid = owner_guid;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeContextUser", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public partial class removeContextUserRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public Torvoza.Galtenix.Ifd.IfdUser user;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public removeContextUserRequest() {
        }
        
        public removeContextUserRequest(string context_guid, Torvoza.Galtenix.Ifd.IfdUser user, string session_id) {
            this.context_guid = context_guid;
            this.user = user;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public partial class getConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public Torvoza.Galtenix.Ifd.IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public getConceptRequest() {
        }
        
        public getConceptRequest(string guid, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            this.guid = guid;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMeasuresForProperty", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public partial class getMeasuresForPropertyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string property_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public Torvoza.Galtenix.Ifd.IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
        
        public getMeasuresForPropertyRequest() {
        }
        
        public getMeasuresForPropertyRequest(string property_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            this.property_guid = property_guid;
            this.context_guids = context_guids;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMeasure", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public partial class getMeasureRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string measure_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public Torvoza.Galtenix.Ifd.IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
        
        public getMeasureRequest() {
        }
        
        public getMeasureRequest(string measure_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            this.measure_guid = measure_guid;
            this.context_guids = context_guids;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getParentConcepts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public partial class getParentConceptsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public Torvoza.Galtenix.Ifd.IfdRelationshipTypeEnum[] relationship_types;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public Torvoza.Galtenix.Ifd.IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string session_id;
        
        public getParentConceptsRequest() {
        }
        
        public getParentConceptsRequest(string concept_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdRelationshipTypeEnum[] relationship_types, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            this.concept_guid = concept_guid;
            this.context_guids = context_guids;
            this.relationship_types = relationship_types;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getChildrenConcepts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public partial class getChildrenConceptsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public Torvoza.Galtenix.Ifd.IfdRelationshipTypeEnum[] relationship_types;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public Torvoza.Galtenix.Ifd.IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string session_id;

        public getChildrenConceptsRequest() {
        }
        
        public getChildrenConceptsRequest(string concept_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdRelationshipTypeEnum[] relationship_types, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            this.concept_guid = concept_guid;
            this.context_guids = context_guids;
            this.relationship_types = relationship_types;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConceptsFromName", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public partial class getConceptsFromNameRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string name_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public Torvoza.Galtenix.Ifd.IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public getConceptsFromNameRequest() {
        }
        
        public getConceptsFromNameRequest(string name_guid, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            this.name_guid = name_guid;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConstrainedMeasures", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public partial class getConstrainedMeasuresRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string property_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public Torvoza.Galtenix.Ifd.IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string session_id;
        
        public getConstrainedMeasuresRequest() {
        }
        
        public getConstrainedMeasuresRequest(string concept_guid, string property_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            this.concept_guid = concept_guid;
            this.property_guid = property_guid;
            this.context_guids = context_guids;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConstrainedValues", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public partial class getConstrainedValuesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string property_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string measure_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public Torvoza.Galtenix.Ifd.IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public string session_id;
        
        public getConstrainedValuesRequest() {
        }
        
        public getConstrainedValuesRequest(string concept_guid, string property_guid, string measure_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            this.concept_guid = concept_guid;
            this.property_guid = property_guid;
            this.measure_guid = measure_guid;
            this.context_guids = context_guids;
            this.languages = languages;
            this.session_id = session_id;
        }
    }
}
