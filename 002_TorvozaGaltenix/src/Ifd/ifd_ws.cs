namespace Torvoza.Galtenix.Ifd {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateName", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateNameRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public Torvoza.Galtenix.Ifd.IfdName name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public updateNameRequest() {
        }
        
        public updateNameRequest(string concept_guid, Torvoza.Galtenix.Ifd.IfdName name, string session_id) {
            this.concept_guid = concept_guid;
            this.name = name;
            this.session_id = session_id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateDescription", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateDescriptionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public Torvoza.Galtenix.Ifd.IfdDescription description;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public updateDescriptionRequest() {
        }
        
        public updateDescriptionRequest(string concept_guid, Torvoza.Galtenix.Ifd.IfdDescription description, string session_id) {
            this.concept_guid = concept_guid;
            this.description = description;
            this.session_id = session_id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="updatePasswordForUser", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updatePasswordForUserRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string user_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string new_password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public updatePasswordForUserRequest() {
        }
        
        public updatePasswordForUserRequest(string user_guid, string new_password, string session_id) {
            this.user_guid = user_guid;
            this.new_password = new_password;
            this.session_id = session_id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="mergeDuplicates", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class mergeDuplicatesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string guid_to_keep;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string guid_to_merge;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public mergeDuplicatesRequest() {
        }
        
        public mergeDuplicatesRequest(string guid_to_keep, string guid_to_merge, string session_id) {
            this.guid_to_keep = guid_to_keep;
            this.guid_to_merge = guid_to_merge;
            this.session_id = session_id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeChildFromConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeChildFromConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship child;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
        
        public removeChildFromConceptRequest() {
        }
        
        public removeChildFromConceptRequest(string concept_guid, Torvoza.Galtenix.Ifd.IfdConceptInRelationship child, string rel_context_guid, string session_id) {
            this.concept_guid = concept_guid;
            this.child = child;
            this.rel_context_guid = rel_context_guid;
            this.session_id = session_id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeParentFromConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeParentFromConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship parent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
        
        public removeParentFromConceptRequest() {
        }
        
        public removeParentFromConceptRequest(string concept_guid, Torvoza.Galtenix.Ifd.IfdConceptInRelationship parent, string rel_context_guid, string session_id) {
            this.concept_guid = concept_guid;
            this.parent = parent;
            this.rel_context_guid = rel_context_guid;
            this.session_id = session_id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeNameFromConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeNameFromConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public Torvoza.Galtenix.Ifd.IfdName name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public removeNameFromConceptRequest() {
        }
        
        public removeNameFromConceptRequest(string concept_guid, Torvoza.Galtenix.Ifd.IfdName name, string session_id) {
            this.concept_guid = concept_guid;
            this.name = name;
            this.session_id = session_id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDefinitionFromConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeDefinitionFromConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public Torvoza.Galtenix.Ifd.IfdDescription definition;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public removeDefinitionFromConceptRequest() {
        }
        
        public removeDefinitionFromConceptRequest(string concept_guid, Torvoza.Galtenix.Ifd.IfdDescription definition, string session_id) {
            this.concept_guid = concept_guid;
            this.definition = definition;
            this.session_id = session_id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCommentFromConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeCommentFromConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string comment_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public removeCommentFromConceptRequest() {
        }
        
        public removeCommentFromConceptRequest(string concept_guid, string comment_guid, string session_id) {
            this.concept_guid = concept_guid;
            this.comment_guid = comment_guid;
            this.session_id = session_id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeIllustrationFromConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeIllustrationFromConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string illustration_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public removeIllustrationFromConceptRequest() {
        }
        
        public removeIllustrationFromConceptRequest(string concept_guid, string illustration_guid, string session_id) {
            this.concept_guid = concept_guid;
            this.illustration_guid = illustration_guid;
            this.session_id = session_id;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removePreference", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removePreferenceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string representation_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public removePreferenceRequest() {
        }
        
        public removePreferenceRequest(string concept_guid, string representation_guid, string session_id) {
            this.concept_guid = concept_guid;
            this.representation_guid = representation_guid;
            this.session_id = session_id;
        }
    }
}
