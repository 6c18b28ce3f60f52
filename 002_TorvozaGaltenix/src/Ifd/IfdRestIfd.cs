namespace Torvoza.Galtenix.Ifd
{
    using System.Diagnostics;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addParents", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addParentsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdConceptInRelationship[] parents;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
        
        public addParentsRequest()
        {
        }
        
        public addParentsRequest(string concept_guid, IfdConceptInRelationship[] parents, string rel_context_guid, string session_id)
        {
            this.concept_guid = concept_guid;
            this.parents = parents;
            this.rel_context_guid = rel_context_guid;
            this.session_id = session_id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addChildren", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addChildrenRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdConceptInRelationship[] children;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
        
        public addChildrenRequest()
        {
        }
        
        public addChildrenRequest(string concept_guid, IfdConceptInRelationship[] children, string rel_context_guid, string session_id)
        {
            this.concept_guid = concept_guid;
            this.children = children;
            this.rel_context_guid = rel_context_guid;
            this.session_id = session_id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addNamesToConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addNamesToConceptRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdName[] names;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public addNamesToConceptRequest()
        {
        }
        
        public addNamesToConceptRequest(string concept_guid, IfdName[] names, string session_id)
        {
            this.concept_guid = concept_guid;
            this.names = names;
            this.session_id = session_id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCommentsToConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addCommentsToConceptRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdDescription[] comments;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public addCommentsToConceptRequest()
        {
        }
        
        public addCommentsToConceptRequest(string concept_guid, IfdDescription[] comments, string session_id)
        {
            this.concept_guid = concept_guid;
            this.comments = comments;
            this.session_id = session_id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDefinitionsToConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addDefinitionsToConceptRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdDescription[] definitions;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public addDefinitionsToConceptRequest()
        {
        }
        
        public addDefinitionsToConceptRequest(string concept_guid, IfdDescription[] definitions, string session_id)
        {
            this.concept_guid = concept_guid;
            this.definitions = definitions;
            this.session_id = session_id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addUser", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addUserRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser user;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public addUserRequest()
        {
        }
        
        public addUserRequest(IfdUser user, string password, string session_id)
        {
            this.user = user;
            this.password = password;
            this.session_id = session_id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addConstrainedValues", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addConstrainedValuesRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string property_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string measure_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string[] value_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public string session_id;
        
        public addConstrainedValuesRequest()
        {
        }
        
        public addConstrainedValuesRequest(string concept_guid, string property_guid, string measure_guid, string[] value_guids, string rel_context_guid, string session_id)
        {
            this.concept_guid = concept_guid;
            this.property_guid = property_guid;
            this.measure_guid = measure_guid;
            this.value_guids = value_guids;
            this.rel_context_guid = rel_context_guid;
            this.session_id = session_id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeConstrainedValues", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeConstrainedValuesRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string property_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string measure_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string[] value_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public string session_id;
        
        public removeConstrainedValuesRequest()
        {
        }
        
        public removeConstrainedValuesRequest(string concept_guid, string property_guid, string measure_guid, string[] value_guids, string rel_context_guid, string session_id)
        {
            this.concept_guid = concept_guid;
            this.property_guid = property_guid;
            this.measure_guid = measure_guid;
            this.value_guids = value_guids;
            this.rel_context_guid = rel_context_guid;
            this.session_id = session_id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addPreference", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addPreferenceRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string representation_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public addPreferenceRequest()
        {
        }
        
        public addPreferenceRequest(string concept_guid, string representation_guid, string session_id)
        {
            this.concept_guid = concept_guid;
            this.representation_guid = representation_guid;
            this.session_id = session_id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addContextOwners", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addContextOwnersRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string[] owner_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public addContextOwnersRequest()
        {
        }
        
        public addContextOwnersRequest(string context_guid, string[] owner_guids, string session_id)
        {
            this.context_guid = context_guid;
            this.owner_guids = owner_guids;
            this.session_id = session_id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="addContextUsers", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addContextUsersRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string[] user_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public addContextUsersRequest()
        {
        }
        
        public addContextUsersRequest(string context_guid, string[] user_guids, string session_id)
        {
            this.context_guid = context_guid;
            this.user_guids = user_guids;
            this.session_id = session_id;
        }
    }
}
