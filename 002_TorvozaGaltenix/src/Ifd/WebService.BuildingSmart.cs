using System.ServiceModel;

namespace Torvoza.Galtenix.Ifd
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "searchForConcepts", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class searchForConceptsRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string search_criteria;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public IfdLanguage[] languages;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public IfdConceptTypeEnum[] concept_types;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string session_id;

        public searchForConceptsRequest()
        {
        }

        public searchForConceptsRequest(string search_criteria, IfdLanguage[] languages, IfdConceptTypeEnum[] concept_types, string session_id)
        {
            this.search_criteria = search_criteria;
            this.languages = languages;
            this.concept_types = concept_types;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "searchForNames", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class searchForNamesRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string search_criteria;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public IfdLanguage[] languages;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public IfdNameTypeEnum[] name_types;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string session_id;

        public searchForNamesRequest()
        {
        }

        public searchForNamesRequest(string search_criteria, IfdLanguage[] languages, IfdNameTypeEnum[] name_types, string session_id)
        {
            this.search_criteria = search_criteria;
            this.languages = languages;
            this.name_types = name_types;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "addNamesToContext", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class addNamesToContextRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string context_guid;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public IfdName[] names;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string session_id;

        public addNamesToContextRequest()
        {
        }

        public addNamesToContextRequest(string context_guid, IfdName[] names, string session_id)
        {
            this.context_guid = context_guid;
            this.names = names;
            this.session_id = session_id;
        }
    }


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "removeNameFromContext", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class removeNameFromContextRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string context_guid;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public IfdName name;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string session_id;

        public removeNameFromContextRequest()
        {
        }

        public removeNameFromContextRequest(string context_guid, IfdName name, string session_id)
        {
            this.context_guid = context_guid;
            this.name = name;
            this.session_id = session_id;
        }
    }


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "test", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class testRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public int test_id;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string text;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string session_id;

        public testRequest()
        {
        }

        public testRequest(int test_id, string text, string session_id)
        {
            this.test_id = test_id;
            this.text = text;
            this.session_id = session_id;
        }
    }
}
