namespace Torvoza.Galtenix.Ifd {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class IfdWebServicesImplClient : System.ServiceModel.ClientBase<IfdWebServicesImpl>, IfdWebServicesImpl {
        
        public IfdWebServicesImplClient() {
        }
        
        public IfdWebServicesImplClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public IfdWebServicesImplClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IfdWebServicesImplClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IfdWebServicesImplClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUsersResponse IfdWebServicesImpl.getUsers(getUsersRequest request) {
            return base.Channel.getUsers(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] getUsers(string session_id) {
            getUsersRequest inValue = new getUsersRequest();
            inValue.session_id = session_id;
            getUsersResponse retVal = ((IfdWebServicesImpl)(this)).getUsers(inValue);
            return retVal.getUsersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addConceptsResponse IfdWebServicesImpl.addConcepts(addConceptsRequest request) {
            return base.Channel.addConcepts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept[] addConcepts(Torvoza.Galtenix.Ifd.IfdConcept[] new_concepts, string session_id) {
            addConceptsRequest inValue = new addConceptsRequest();
            inValue.new_concepts = new_concepts;
            inValue.session_id = session_id;
            addConceptsResponse retVal = ((IfdWebServicesImpl)(this)).addConcepts(inValue);
            return retVal.addConceptsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addValuesResponse IfdWebServicesImpl.addValues(addValuesRequest request) {
            return base.Channel.addValues(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdValue[] addValues(Torvoza.Galtenix.Ifd.IfdValue[] values, string session_id) {
            addValuesRequest inValue = new addValuesRequest();
            inValue.values = values;
            inValue.session_id = session_id;
            addValuesResponse retVal = ((IfdWebServicesImpl)(this)).addValues(inValue);
            return retVal.addValuesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addParentsResponse IfdWebServicesImpl.addParents(addParentsRequest request) {
            return base.Channel.addParents(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] addParents(string concept_guid, Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] parents, string rel_context_guid, string session_id) {
            addParentsRequest inValue = new addParentsRequest();
            inValue.concept_guid = concept_guid;
            inValue.parents = parents;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            addParentsResponse retVal = ((IfdWebServicesImpl)(this)).addParents(inValue);
            return retVal.addParentsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addChildrenResponse IfdWebServicesImpl.addChildren(addChildrenRequest request) {
            return base.Channel.addChildren(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] addChildren(string concept_guid, Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] children, string rel_context_guid, string session_id) {
            addChildrenRequest inValue = new addChildrenRequest();
            inValue.concept_guid = concept_guid;
            inValue.children = children;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            addChildrenResponse retVal = ((IfdWebServicesImpl)(this)).addChildren(inValue);
            return retVal.addChildrenReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addNamesToConceptResponse IfdWebServicesImpl.addNamesToConcept(addNamesToConceptRequest request) {
            return base.Channel.addNamesToConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName[] addNamesToConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdName[] names, string session_id) {
            addNamesToConceptRequest inValue = new addNamesToConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.names = names;
            inValue.session_id = session_id;
            addNamesToConceptResponse retVal = ((IfdWebServicesImpl)(this)).addNamesToConcept(inValue);
            return retVal.addNamesToConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addCommentsToConceptResponse IfdWebServicesImpl.addCommentsToConcept(addCommentsToConceptRequest request) {
            return base.Channel.addCommentsToConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdDescription[] addCommentsToConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdDescription[] comments, string session_id) {
            addCommentsToConceptRequest inValue = new addCommentsToConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.comments = comments;
            inValue.session_id = session_id;
            addCommentsToConceptResponse retVal = ((IfdWebServicesImpl)(this)).addCommentsToConcept(inValue);
            return retVal.addCommentsToConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addDefinitionsToConceptResponse IfdWebServicesImpl.addDefinitionsToConcept(addDefinitionsToConceptRequest request) {
            return base.Channel.addDefinitionsToConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdDescription[] addDefinitionsToConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdDescription[] definitions, string session_id) {
            addDefinitionsToConceptRequest inValue = new addDefinitionsToConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.definitions = definitions;
            inValue.session_id = session_id;
            addDefinitionsToConceptResponse retVal = ((IfdWebServicesImpl)(this)).addDefinitionsToConcept(inValue);
            return retVal.addDefinitionsToConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addUserResponse IfdWebServicesImpl.addUser(addUserRequest request) {
            return base.Channel.addUser(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser addUser(Torvoza.Galtenix.Ifd.IfdUser user, string password, string session_id) {
            addUserRequest inValue = new addUserRequest();
            inValue.user = user;
            inValue.password = password;
            inValue.session_id = session_id;
            addUserResponse retVal = ((IfdWebServicesImpl)(this)).addUser(inValue);
            return retVal.addUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addOrganizationsResponse IfdWebServicesImpl.addOrganizations(addOrganizationsRequest request) {
            return base.Channel.addOrganizations(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdOrganization[] addOrganizations(Torvoza.Galtenix.Ifd.IfdOrganization[] organizations, string session_id) {
            addOrganizationsRequest inValue = new addOrganizationsRequest();
            inValue.organizations = organizations;
            inValue.session_id = session_id;
            addOrganizationsResponse retVal = ((IfdWebServicesImpl)(this)).addOrganizations(inValue);
            return retVal.addOrganizationsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addLanguagesResponse IfdWebServicesImpl.addLanguages(addLanguagesRequest request) {
            return base.Channel.addLanguages(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdLanguage[] addLanguages(Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            addLanguagesRequest inValue = new addLanguagesRequest();
            inValue.languages = languages;
            inValue.session_id = session_id;
            addLanguagesResponse retVal = ((IfdWebServicesImpl)(this)).addLanguages(inValue);
            return retVal.addLanguagesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addConstrainedValuesResponse IfdWebServicesImpl.addConstrainedValues(addConstrainedValuesRequest request) {
            return base.Channel.addConstrainedValues(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasure addConstrainedValues(string concept_guid, string property_guid, string measure_guid, string[] value_guids, string rel_context_guid, string session_id) {
            addConstrainedValuesRequest inValue = new addConstrainedValuesRequest();
            inValue.concept_guid = concept_guid;
            inValue.property_guid = property_guid;
            inValue.measure_guid = measure_guid;
            inValue.value_guids = value_guids;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            addConstrainedValuesResponse retVal = ((IfdWebServicesImpl)(this)).addConstrainedValues(inValue);
            return retVal.addConstrainedValuesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeConstrainedValuesResponse IfdWebServicesImpl.removeConstrainedValues(removeConstrainedValuesRequest request) {
            return base.Channel.removeConstrainedValues(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasure removeConstrainedValues(string concept_guid, string property_guid, string measure_guid, string[] value_guids, string rel_context_guid, string session_id) {
            removeConstrainedValuesRequest inValue = new removeConstrainedValuesRequest();
            inValue.concept_guid = concept_guid;
            inValue.property_guid = property_guid;
            inValue.measure_guid = measure_guid;
            inValue.value_guids = value_guids;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            removeConstrainedValuesResponse retVal = ((IfdWebServicesImpl)(this)).removeConstrainedValues(inValue);
            return retVal.removeConstrainedValuesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addPreferenceResponse IfdWebServicesImpl.addPreference(addPreferenceRequest request) {
            return base.Channel.addPreference(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdOrganization[] addPreference(string concept_guid, string representation_guid, string session_id) {
            addPreferenceRequest inValue = new addPreferenceRequest();
            inValue.concept_guid = concept_guid;
            inValue.representation_guid = representation_guid;
            inValue.session_id = session_id;
            addPreferenceResponse retVal = ((IfdWebServicesImpl)(this)).addPreference(inValue);
            return retVal.addPreferenceReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addContextOwnersResponse IfdWebServicesImpl.addContextOwners(addContextOwnersRequest request) {
            return base.Channel.addContextOwners(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] addContextOwners(string context_guid, string[] owner_guids, string session_id) {
            addContextOwnersRequest inValue = new addContextOwnersRequest();
            inValue.context_guid = context_guid;
            inValue.owner_guids = owner_guids;
            inValue.session_id = session_id;
            addContextOwnersResponse retVal = ((IfdWebServicesImpl)(this)).addContextOwners(inValue);
            return retVal.addContextOwnersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addContextUsersResponse IfdWebServicesImpl.addContextUsers(addContextUsersRequest request) {
            return base.Channel.addContextUsers(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] addContextUsers(string context_guid, string[] user_guids, string session_id) {
            addContextUsersRequest inValue = new addContextUsersRequest();
            inValue.context_guid = context_guid;
            inValue.user_guids = user_guids;
            inValue.session_id = session_id;
            addContextUsersResponse retVal = ((IfdWebServicesImpl)(this)).addContextUsers(inValue);
            return retVal.addContextUsersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateUserResponse IfdWebServicesImpl.updateUser(updateUserRequest request) {
            return base.Channel.updateUser(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser updateUser(Torvoza.Galtenix.Ifd.IfdUser user, string session_id) {
            updateUserRequest inValue = new updateUserRequest();
            inValue.user = user;
            inValue.session_id = session_id;
            updateUserResponse retVal = ((IfdWebServicesImpl)(this)).updateUser(inValue);
            return retVal.updateUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateOrganizationResponse IfdWebServicesImpl.updateOrganization(updateOrganizationRequest request) {
            return base.Channel.updateOrganization(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdOrganization updateOrganization(Torvoza.Galtenix.Ifd.IfdOrganization organization, string session_id) {
            updateOrganizationRequest inValue = new updateOrganizationRequest();
            inValue.organization = organization;
            inValue.session_id = session_id;
            updateOrganizationResponse retVal = ((IfdWebServicesImpl)(this)).updateOrganization(inValue);
            return retVal.updateOrganizationReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateLanguageResponse IfdWebServicesImpl.updateLanguage(updateLanguageRequest request) {
            return base.Channel.updateLanguage(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdLanguage updateLanguage(Torvoza.Galtenix.Ifd.IfdLanguage language, string session_id) {
            updateLanguageRequest inValue = new updateLanguageRequest();
            inValue.language = language;
            inValue.session_id = session_id;
            updateLanguageResponse retVal = ((IfdWebServicesImpl)(this)).updateLanguage(inValue);
            return retVal.updateLanguageReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateConceptResponse IfdWebServicesImpl.updateConcept(updateConceptRequest request) {
            return base.Channel.updateConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept updateConcept(Torvoza.Galtenix.Ifd.IfdConcept concept, string session_id) {
            updateConceptRequest inValue = new updateConceptRequest();
            inValue.concept = concept;
            inValue.session_id = session_id;
            updateConceptResponse retVal = ((IfdWebServicesImpl)(this)).updateConcept(inValue);
            return retVal.updateConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateValueResponse IfdWebServicesImpl.updateValue(updateValueRequest request) {
            return base.Channel.updateValue(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdValue updateValue(Torvoza.Galtenix.Ifd.IfdValue value, string session_id) {
            updateValueRequest inValue = new updateValueRequest();
            inValue.value = value;
            inValue.session_id = session_id;
            updateValueResponse retVal = ((IfdWebServicesImpl)(this)).updateValue(inValue);
            return retVal.updateValueReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateNameResponse IfdWebServicesImpl.updateName(updateNameRequest request) {
            return base.Channel.updateName(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName updateName(string concept_guid, Torvoza.Galtenix.Ifd.IfdName name, string session_id) {
            updateNameRequest inValue = new updateNameRequest();
            inValue.concept_guid = concept_guid;
            inValue.name = name;
            inValue.session_id = session_id;
            updateNameResponse retVal = ((IfdWebServicesImpl)(this)).updateName(inValue);
            return retVal.updateNameReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateDescriptionResponse IfdWebServicesImpl.updateDescription(updateDescriptionRequest request) {
            return base.Channel.updateDescription(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdDescription updateDescription(string concept_guid, Torvoza.Galtenix.Ifd.IfdDescription description, string session_id) {
            updateDescriptionRequest inValue = new updateDescriptionRequest();
            inValue.concept_guid = concept_guid;
            inValue.description = description;
            inValue.session_id = session_id;
            updateDescriptionResponse retVal = ((IfdWebServicesImpl)(this)).updateDescription(inValue);
            return retVal.updateDescriptionReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updatePasswordForUserResponse IfdWebServicesImpl.updatePasswordForUser(updatePasswordForUserRequest request) {
            return base.Channel.updatePasswordForUser(request);
        }
        
        public string updatePasswordForUser(string user_guid, string new_password, string session_id) {
            updatePasswordForUserRequest inValue = new updatePasswordForUserRequest();
            inValue.user_guid = user_guid;
            inValue.new_password = new_password;
            inValue.session_id = session_id;
            updatePasswordForUserResponse retVal = ((IfdWebServicesImpl)(this)).updatePasswordForUser(inValue);
            return retVal.updatePasswordForUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updatePasswordForCurrentUserResponse IfdWebServicesImpl.updatePasswordForCurrentUser(updatePasswordForCurrentUserRequest request) {
            return base.Channel.updatePasswordForCurrentUser(request);
        }
        
        public string updatePasswordForCurrentUser(string new_password, string session_id) {
            updatePasswordForCurrentUserRequest inValue = new updatePasswordForCurrentUserRequest();
            inValue.new_password = new_password;
            inValue.session_id = session_id;
            updatePasswordForCurrentUserResponse retVal = ((IfdWebServicesImpl)(this)).updatePasswordForCurrentUser(inValue);
            return retVal.updatePasswordForCurrentUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        correctSpellingForNameResponse IfdWebServicesImpl.correctSpellingForName(correctSpellingForNameRequest request) {
            return base.Channel.correctSpellingForName(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName correctSpellingForName(Torvoza.Galtenix.Ifd.IfdName name, string session_id) {
            correctSpellingForNameRequest inValue = new correctSpellingForNameRequest();
            inValue.name = name;
            inValue.session_id = session_id;
            correctSpellingForNameResponse retVal = ((IfdWebServicesImpl)(this)).correctSpellingForName(inValue);
            return retVal.correctSpellingForNameReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        correctSpellingForDescriptionResponse IfdWebServicesImpl.correctSpellingForDescription(correctSpellingForDescriptionRequest request) {
            return base.Channel.correctSpellingForDescription(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdDescription correctSpellingForDescription(Torvoza.Galtenix.Ifd.IfdDescription description, string session_id) {
            correctSpellingForDescriptionRequest inValue = new correctSpellingForDescriptionRequest();
            inValue.description = description;
            inValue.session_id = session_id;
            correctSpellingForDescriptionResponse retVal = ((IfdWebServicesImpl)(this)).correctSpellingForDescription(inValue);
            return retVal.correctSpellingForDescriptionReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        mergeDuplicatesResponse IfdWebServicesImpl.mergeDuplicates(mergeDuplicatesRequest request) {
            return base.Channel.mergeDuplicates(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept mergeDuplicates(string guid_to_keep, string guid_to_merge, string session_id) {
            mergeDuplicatesRequest inValue = new mergeDuplicatesRequest();
            inValue.guid_to_keep = guid_to_keep;
            inValue.guid_to_merge = guid_to_merge;
            inValue.session_id = session_id;
            mergeDuplicatesResponse retVal = ((IfdWebServicesImpl)(this)).mergeDuplicates(inValue);
            return retVal.mergeDuplicatesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeChildFromConceptResponse IfdWebServicesImpl.removeChildFromConcept(removeChildFromConceptRequest request) {
            return base.Channel.removeChildFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] removeChildFromConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdConceptInRelationship child, string rel_context_guid, string session_id) {
            removeChildFromConceptRequest inValue = new removeChildFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.child = child;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            removeChildFromConceptResponse retVal = ((IfdWebServicesImpl)(this)).removeChildFromConcept(inValue);
            return retVal.removeChildFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeParentFromConceptResponse IfdWebServicesImpl.removeParentFromConcept(removeParentFromConceptRequest request) {
            return base.Channel.removeParentFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] removeParentFromConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdConceptInRelationship parent, string rel_context_guid, string session_id) {
            removeParentFromConceptRequest inValue = new removeParentFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.parent = parent;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            removeParentFromConceptResponse retVal = ((IfdWebServicesImpl)(this)).removeParentFromConcept(inValue);
            return retVal.removeParentFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeNameFromConceptResponse IfdWebServicesImpl.removeNameFromConcept(removeNameFromConceptRequest request) {
            return base.Channel.removeNameFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept removeNameFromConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdName name, string session_id) {
            removeNameFromConceptRequest inValue = new removeNameFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.name = name;
            inValue.session_id = session_id;
            removeNameFromConceptResponse retVal = ((IfdWebServicesImpl)(this)).removeNameFromConcept(inValue);
            return retVal.removeNameFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeDefinitionFromConceptResponse IfdWebServicesImpl.removeDefinitionFromConcept(removeDefinitionFromConceptRequest request) {
            return base.Channel.removeDefinitionFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept removeDefinitionFromConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdDescription definition, string session_id) {
            removeDefinitionFromConceptRequest inValue = new removeDefinitionFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.definition = definition;
            inValue.session_id = session_id;
            removeDefinitionFromConceptResponse retVal = ((IfdWebServicesImpl)(this)).removeDefinitionFromConcept(inValue);
            return retVal.removeDefinitionFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeCommentFromConceptResponse IfdWebServicesImpl.removeCommentFromConcept(removeCommentFromConceptRequest request) {
            return base.Channel.removeCommentFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept removeCommentFromConcept(string concept_guid, string comment_guid, string session_id) {
            removeCommentFromConceptRequest inValue = new removeCommentFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.comment_guid = comment_guid;
            inValue.session_id = session_id;
            removeCommentFromConceptResponse retVal = ((IfdWebServicesImpl)(this)).removeCommentFromConcept(inValue);
            return retVal.removeCommentFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeIllustrationFromConceptResponse IfdWebServicesImpl.removeIllustrationFromConcept(removeIllustrationFromConceptRequest request) {
            return base.Channel.removeIllustrationFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept removeIllustrationFromConcept(string concept_guid, string illustration_guid, string session_id) {
            removeIllustrationFromConceptRequest inValue = new removeIllustrationFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.illustration_guid = illustration_guid;
            inValue.session_id = session_id;
            removeIllustrationFromConceptResponse retVal = ((IfdWebServicesImpl)(this)).removeIllustrationFromConcept(inValue);
            return retVal.removeIllustrationFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removePreferenceResponse IfdWebServicesImpl.removePreference(removePreferenceRequest request) {
            return base.Channel.removePreference(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdOrganization[] removePreference(string concept_guid, string representation_guid, string session_id) {
            removePreferenceRequest inValue = new removePreferenceRequest();
            inValue.concept_guid = concept_guid;
            inValue.representation_guid = representation_guid;
            inValue.session_id = session_id;
            removePreferenceResponse retVal = ((IfdWebServicesImpl)(this)).removePreference(inValue);
            return retVal.removePreferenceReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeContextOwnerResponse IfdWebServicesImpl.removeContextOwner(removeContextOwnerRequest request) {
            return base.Channel.removeContextOwner(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] removeContextOwner(string context_guid, string owner_guid, string session_id) {
            removeContextOwnerRequest inValue = new removeContextOwnerRequest();
            inValue.context_guid = context_guid;
            inValue.owner_guid = owner_guid;
            inValue.session_id = session_id;
            removeContextOwnerResponse retVal = ((IfdWebServicesImpl)(this)).removeContextOwner(inValue);
            return retVal.removeContextOwnerReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeContextUserResponse IfdWebServicesImpl.removeContextUser(removeContextUserRequest request) {
            return base.Channel.removeContextUser(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] removeContextUser(string context_guid, Torvoza.Galtenix.Ifd.IfdUser user, string session_id) {
            removeContextUserRequest inValue = new removeContextUserRequest();
            inValue.context_guid = context_guid;
            inValue.user = user;
            inValue.session_id = session_id;
            removeContextUserResponse retVal = ((IfdWebServicesImpl)(this)).removeContextUser(inValue);
            return retVal.removeContextUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getConceptResponse IfdWebServicesImpl.getConcept(getConceptRequest request) {
            return base.Channel.getConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept getConcept(string guid, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            getConceptRequest inValue = new getConceptRequest();
            inValue.guid = guid;
            inValue.languages = languages;
            inValue.session_id = session_id;
            getConceptResponse retVal = ((IfdWebServicesImpl)(this)).getConcept(inValue);
            return retVal.getConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMeasuresForPropertyResponse IfdWebServicesImpl.getMeasuresForProperty(getMeasuresForPropertyRequest request) {
            return base.Channel.getMeasuresForProperty(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasure[] getMeasuresForProperty(string property_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            getMeasuresForPropertyRequest inValue = new getMeasuresForPropertyRequest();
            inValue.property_guid = property_guid;
            inValue.context_guids = context_guids;
            inValue.languages = languages;
            inValue.session_id = session_id;
            getMeasuresForPropertyResponse retVal = ((IfdWebServicesImpl)(this)).getMeasuresForProperty(inValue);
            return retVal.getMeasuresForPropertyReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMeasureResponse IfdWebServicesImpl.getMeasure(getMeasureRequest request) {
            return base.Channel.getMeasure(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasure getMeasure(string measure_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            getMeasureRequest inValue = new getMeasureRequest();
            inValue.measure_guid = measure_guid;
            inValue.context_guids = context_guids;
            inValue.languages = languages;
            inValue.session_id = session_id;
            getMeasureResponse retVal = ((IfdWebServicesImpl)(this)).getMeasure(inValue);
            return retVal.getMeasureReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getLanguagesResponse IfdWebServicesImpl.getLanguages(getLanguagesRequest request) {
            return base.Channel.getLanguages(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdLanguage[] getLanguages(string session_id) {
            getLanguagesRequest inValue = new getLanguagesRequest();
            inValue.session_id = session_id;
            getLanguagesResponse retVal = ((IfdWebServicesImpl)(this)).getLanguages(inValue);
            return retVal.getLanguagesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getContextOwnersResponse IfdWebServicesImpl.getContextOwners(getContextOwnersRequest request) {
            return base.Channel.getContextOwners(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] getContextOwners(string context_guid, string session_id) {
            getContextOwnersRequest inValue = new getContextOwnersRequest();
            inValue.context_guid = context_guid;
            inValue.session_id = session_id;
            getContextOwnersResponse retVal = ((IfdWebServicesImpl)(this)).getContextOwners(inValue);
            return retVal.getContextOwnersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getContextsResponse IfdWebServicesImpl.getContexts(getContextsRequest request) {
            return base.Channel.getContexts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdContext[] getContexts(string session_id) {
            getContextsRequest inValue = new getContextsRequest();
            inValue.session_id = session_id;
            getContextsResponse retVal = ((IfdWebServicesImpl)(this)).getContexts(inValue);
            return retVal.getContextsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAllContextsResponse IfdWebServicesImpl.getAllContexts(getAllContextsRequest request) {
            return base.Channel.getAllContexts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdContext[] getAllContexts(string session_id) {
            getAllContextsRequest inValue = new getAllContextsRequest();
            inValue.session_id = session_id;
            getAllContextsResponse retVal = ((IfdWebServicesImpl)(this)).getAllContexts(inValue);
            return retVal.getAllContextsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getParentConceptsResponse IfdWebServicesImpl.getParentConcepts(getParentConceptsRequest request) {
            return base.Channel.getParentConcepts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] getParentConcepts(string concept_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdRelationshipTypeEnum[] relationship_types, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            getParentConceptsRequest inValue = new getParentConceptsRequest();
            inValue.concept_guid = concept_guid;
            inValue.context_guids = context_guids;
            inValue.relationship_types = relationship_types;
            inValue.languages = languages;
            inValue.session_id = session_id;
            getParentConceptsResponse retVal = ((IfdWebServicesImpl)(this)).getParentConcepts(inValue);
            return retVal.getParentConceptsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getChildrenConceptsResponse IfdWebServicesImpl.getChildrenConcepts(getChildrenConceptsRequest request) {
            return base.Channel.getChildrenConcepts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] getChildrenConcepts(string concept_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdRelationshipTypeEnum[] relationship_types, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            getChildrenConceptsRequest inValue = new getChildrenConceptsRequest();
            inValue.concept_guid = concept_guid;
            inValue.context_guids = context_guids;
            inValue.relationship_types = relationship_types;
            inValue.languages = languages;
            inValue.session_id = session_id;
            getChildrenConceptsResponse retVal = ((IfdWebServicesImpl)(this)).getChildrenConcepts(inValue);
            return retVal.getChildrenConceptsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getConceptsFromNameResponse IfdWebServicesImpl.getConceptsFromName(getConceptsFromNameRequest request) {
            return base.Channel.getConceptsFromName(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept[] getConceptsFromName(string name_guid, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            getConceptsFromNameRequest inValue = new getConceptsFromNameRequest();
            inValue.name_guid = name_guid;
            inValue.languages = languages;
            inValue.session_id = session_id;
            getConceptsFromNameResponse retVal = ((IfdWebServicesImpl)(this)).getConceptsFromName(inValue);
            return retVal.getConceptsFromNameReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getOrganizationsResponse IfdWebServicesImpl.getOrganizations(getOrganizationsRequest request) {
            return base.Channel.getOrganizations(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdOrganization[] getOrganizations(string session_id) {
            getOrganizationsRequest inValue = new getOrganizationsRequest();
            inValue.session_id = session_id;
            getOrganizationsResponse retVal = ((IfdWebServicesImpl)(this)).getOrganizations(inValue);
            return retVal.getOrganizationsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getConstrainedMeasuresResponse IfdWebServicesImpl.getConstrainedMeasures(getConstrainedMeasuresRequest request) {
            return base.Channel.getConstrainedMeasures(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasureInRelationship[] getConstrainedMeasures(string concept_guid, string property_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            getConstrainedMeasuresRequest inValue = new getConstrainedMeasuresRequest();
            inValue.concept_guid = concept_guid;
            inValue.property_guid = property_guid;
            inValue.context_guids = context_guids;
            inValue.languages = languages;
            inValue.session_id = session_id;
            getConstrainedMeasuresResponse retVal = ((IfdWebServicesImpl)(this)).getConstrainedMeasures(inValue);
            return retVal.getConstrainedMeasuresReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getConstrainedValuesResponse IfdWebServicesImpl.getConstrainedValues(getConstrainedValuesRequest request) {
            return base.Channel.getConstrainedValues(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasure[] getConstrainedValues(string concept_guid, string property_guid, string measure_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            getConstrainedValuesRequest inValue = new getConstrainedValuesRequest();
            inValue.concept_guid = concept_guid;
            inValue.property_guid = property_guid;
            inValue.measure_guid = measure_guid;
            inValue.context_guids = context_guids;
            inValue.languages = languages;
            inValue.session_id = session_id;
            getConstrainedValuesResponse retVal = ((IfdWebServicesImpl)(this)).getConstrainedValues(inValue);
            return retVal.getConstrainedValuesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurrentUserRightsResponse IfdWebServicesImpl.getCurrentUserRights(getCurrentUserRightsRequest request) {
            return base.Channel.getCurrentUserRights(request);
        }
        
        public bool[] getCurrentUserRights(string session_id) {
            getCurrentUserRightsRequest inValue = new getCurrentUserRightsRequest();
            inValue.session_id = session_id;
            getCurrentUserRightsResponse retVal = ((IfdWebServicesImpl)(this)).getCurrentUserRights(inValue);
            return retVal.getCurrentUserRightsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getContextUsersResponse IfdWebServicesImpl.getContextUsers(getContextUsersRequest request) {
            return base.Channel.getContextUsers(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] getContextUsers(string context_guid, string session_id) {
            getContextUsersRequest inValue = new getContextUsersRequest();
            inValue.context_guid = context_guid;
            inValue.session_id = session_id;
            getContextUsersResponse retVal = ((IfdWebServicesImpl)(this)).getContextUsers(inValue);
            return retVal.getContextUsersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getOrganizationMembersResponse IfdWebServicesImpl.getOrganizationMembers(getOrganizationMembersRequest request) {
            return base.Channel.getOrganizationMembers(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] getOrganizationMembers(string organization_guid, string session_id) {
            getOrganizationMembersRequest inValue = new getOrganizationMembersRequest();
            inValue.organization_guid = organization_guid;
            inValue.session_id = session_id;
            getOrganizationMembersResponse retVal = ((IfdWebServicesImpl)(this)).getOrganizationMembers(inValue);
            return retVal.getOrganizationMembersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurrentUserResponse IfdWebServicesImpl.getCurrentUser(getCurrentUserRequest request) {
            return base.Channel.getCurrentUser(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser getCurrentUser(string session_id) {
            getCurrentUserRequest inValue = new getCurrentUserRequest();
            inValue.session_id = session_id;
            getCurrentUserResponse retVal = ((IfdWebServicesImpl)(this)).getCurrentUser(inValue);
            return retVal.getCurrentUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getTestBufferResponse IfdWebServicesImpl.getTestBuffer(getTestBufferRequest request) {
            return base.Channel.getTestBuffer(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName getTestBuffer(string size, string session_id) {
            getTestBufferRequest inValue = new getTestBufferRequest();
            inValue.size = size;
            inValue.session_id = session_id;
            getTestBufferResponse retVal = ((IfdWebServicesImpl)(this)).getTestBuffer(inValue);
            return retVal.getTestBufferReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getErrorMessageResponse IfdWebServicesImpl.getErrorMessage(getErrorMessageRequest request) {
            return base.Channel.getErrorMessage(request);
        }
        
        public string getErrorMessage(int error_code) {
            getErrorMessageRequest inValue = new getErrorMessageRequest();
            inValue.error_code = error_code;
            getErrorMessageResponse retVal = ((IfdWebServicesImpl)(this)).getErrorMessage(inValue);
            return retVal.getErrorMessageReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        searchForConceptsResponse IfdWebServicesImpl.searchForConcepts(searchForConceptsRequest request) {
            return base.Channel.searchForConcepts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept[] searchForConcepts(string search_criteria, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, Torvoza.Galtenix.Ifd.IfdConceptTypeEnum[] concept_types, string session_id) {
            searchForConceptsRequest inValue = new searchForConceptsRequest();
            inValue.search_criteria = search_criteria;
            inValue.languages = languages;
            inValue.concept_types = concept_types;
            inValue.session_id = session_id;
            searchForConceptsResponse retVal = ((IfdWebServicesImpl)(this)).searchForConcepts(inValue);
            return retVal.searchForConceptsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        searchForNamesResponse IfdWebServicesImpl.searchForNames(searchForNamesRequest request) {
            return base.Channel.searchForNames(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName[] searchForNames(string search_criteria, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, Torvoza.Galtenix.Ifd.IfdNameTypeEnum[] name_types, string session_id) {
            searchForNamesRequest inValue = new searchForNamesRequest();
            inValue.search_criteria = search_criteria;
            inValue.languages = languages;
            inValue.name_types = name_types;
            inValue.session_id = session_id;
            searchForNamesResponse retVal = ((IfdWebServicesImpl)(this)).searchForNames(inValue);
            return retVal.searchForNamesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        searchForDuplicatesResponse IfdWebServicesImpl.searchForDuplicates(searchForDuplicatesRequest request) {
            return base.Channel.searchForDuplicates(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept[] searchForDuplicates(Torvoza.Galtenix.Ifd.IfdConcept concept, string session_id) {
            searchForDuplicatesRequest inValue = new searchForDuplicatesRequest();
            inValue.concept = concept;
            inValue.session_id = session_id;
            searchForDuplicatesResponse retVal = ((IfdWebServicesImpl)(this)).searchForDuplicates(inValue);
            return retVal.searchForDuplicatesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        loginResponse IfdWebServicesImpl.login(loginRequest request) {
            return base.Channel.login(request);
        }
        
        public string login(string email, string password) {
            loginRequest inValue = new loginRequest();
            inValue.email = email;
            inValue.password = password;
            loginResponse retVal = ((IfdWebServicesImpl)(this)).login(inValue);
            return retVal.loginReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        logoutResponse IfdWebServicesImpl.logout(logoutRequest request) {
            return base.Channel.logout(request);
        }
        
        public void logout(string session_id) {
            logoutRequest inValue = new logoutRequest();
            inValue.session_id = session_id;
            ((IfdWebServicesImpl)(this)).logout(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        sendPasswordToEmailResponse IfdWebServicesImpl.sendPasswordToEmail(sendPasswordToEmailRequest request) {
            return base.Channel.sendPasswordToEmail(request);
        }
        
        public string sendPasswordToEmail(string email) {
            sendPasswordToEmailRequest inValue = new sendPasswordToEmailRequest();
            inValue.email = email;
            sendPasswordToEmailResponse retVal = ((IfdWebServicesImpl)(this)).sendPasswordToEmail(inValue);
            return retVal.sendPasswordToEmailReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getLoggedInUserListResponse IfdWebServicesImpl.getLoggedInUserList(getLoggedInUserListRequest request) {
            return base.Channel.getLoggedInUserList(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] getLoggedInUserList(string session_id) {
            getLoggedInUserListRequest inValue = new getLoggedInUserListRequest();
            inValue.session_id = session_id;
            getLoggedInUserListResponse retVal = ((IfdWebServicesImpl)(this)).getLoggedInUserList(inValue);
            return retVal.getLoggedInUserListReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAPIVersionResponse IfdWebServicesImpl.getAPIVersion(getAPIVersionRequest request) {
            return base.Channel.getAPIVersion(request);
        }
        
        public string getAPIVersion() {
            getAPIVersionRequest inValue = new getAPIVersionRequest();
            getAPIVersionResponse retVal = ((IfdWebServicesImpl)(this)).getAPIVersion(inValue);
            return retVal.getAPIVersionReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addContextsResponse IfdWebServicesImpl.addContexts(addContextsRequest request) {
            return base.Channel.addContexts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdContext[] addContexts(Torvoza.Galtenix.Ifd.IfdContext[] new_contexts, string session_id) {
            addContextsRequest inValue = new addContextsRequest();
            inValue.new_contexts = new_contexts;
            inValue.session_id = session_id;
            addContextsResponse retVal = ((IfdWebServicesImpl)(this)).addContexts(inValue);
            return retVal.addContextsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateContextResponse IfdWebServicesImpl.updateContext(updateContextRequest request) {
            return base.Channel.updateContext(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdContext updateContext(Torvoza.Galtenix.Ifd.IfdContext context, string session_id) {
            updateContextRequest inValue = new updateContextRequest();
            inValue.context = context;
            inValue.session_id = session_id;
            updateContextResponse retVal = ((IfdWebServicesImpl)(this)).updateContext(inValue);
            return retVal.updateContextReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addNamesToContextResponse IfdWebServicesImpl.addNamesToContext(addNamesToContextRequest request) {
            return base.Channel.addNamesToContext(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName[] addNamesToContext(string context_guid, Torvoza.Galtenix.Ifd.IfdName[] names, string session_id) {
            addNamesToContextRequest inValue = new addNamesToContextRequest();
            inValue.context_guid = context_guid;
            inValue.names = names;
            inValue.session_id = session_id;
            addNamesToContextResponse retVal = ((IfdWebServicesImpl)(this)).addNamesToContext(inValue);
            return retVal.addNamesToContextReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        removeNameFromContextResponse IfdWebServicesImpl.removeNameFromContext(removeNameFromContextRequest request) {
            return base.Channel.removeNameFromContext(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdContext removeNameFromContext(string context_guid, Torvoza.Galtenix.Ifd.IfdName name, string session_id) {
            removeNameFromContextRequest inValue = new removeNameFromContextRequest();
            inValue.context_guid = context_guid;
            inValue.name = name;
            inValue.session_id = session_id;
            removeNameFromContextResponse retVal = ((IfdWebServicesImpl)(this)).removeNameFromContext(inValue);
            return retVal.removeNameFromContextReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        testResponse IfdWebServicesImpl.test(testRequest request) {
            return base.Channel.test(request);
        }
        
        public string test(int test_id, string text, string session_id) {
            testRequest inValue = new testRequest();
            inValue.test_id = test_id;
            inValue.text = text;
            inValue.session_id = session_id;
            testResponse retVal = ((IfdWebServicesImpl)(this)).test(inValue);
            return retVal.testReturn;
        }
    }
}
