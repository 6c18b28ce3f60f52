/*
 * Defines a WCF service contract for the IFD web service: an interface of synchronous operations,
 * each taking one request message class and returning one response message class, with all bodies
 * written and read by XmlSerializer. A channel or client built on the interface turns a call into
 * a wrapped SOAP body whose element names come from the attributes and field names here, and reads
 * the reply back into the matching response class. Most requests carry a session_id string beside
 * their payload; login, sendPasswordToEmail, getErrorMessage and getAPIVersion do not. The message
 * classes are public fields with no logic, so each field starts null or zero until the caller sets
 * it.
 */
namespace Torvoza.Galtenix.Ifd {

    /// <summary>Service contract of the IFD web service (buildingSMART IFD library), as the client names it.</summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://server.ifdws.buildingsmart.no", ConfigurationName="Ifd.IfdWebServicesImpl")]
    public interface IfdWebServicesImpl {
        /// <summary>
        /// Every operation repeats this attribute pair. Action set to an empty string sends the
        /// same empty SOAP action on every call, so only the wrapper element of the body tells the
        /// operations apart; ReplyAction set to "*" means the reply's action is not matched.
        /// XmlSerializerFormat switches the bodies from DataContractSerializer to XmlSerializer,
        /// and SupportFaults makes fault details deserialize the same way. ConfigurationName on the
        /// interface is the contract name an endpoint in configuration must give for this contract
        /// to be matched.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getUsersResponse getUsers(getUsersRequest request);

        /// <summary>
        /// addConcepts sends the new_concepts array with session_id and answers with a freshly
        /// deserialized IfdConcept array; nothing copies the reply back into the objects that were
        /// sent.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addConceptsResponse addConcepts(addConceptsRequest request);

        /// <summary>
        /// Same shape as addConcepts but with IfdValue: a payload array first, session_id second,
        /// and an array of the same element type back.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addValuesResponse addValues(addValuesRequest request);

        /// <summary>
        /// addParents and addChildren both answer with IfdConceptInRelationship arrays, the element
        /// type also returned by getParentConcepts, getChildrenConcepts, removeChildFromConcept and
        /// removeParentFromConcept.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addParentsResponse addParents(addParentsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addChildrenResponse addChildren(addChildrenRequest request);

        /// <summary>
        /// The reply holds IfdName entries, the same element type addNamesToContext and
        /// searchForNames return.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addNamesToConceptResponse addNamesToConcept(addNamesToConceptRequest request);

        /// <summary>
        /// addCommentsToConcept and addDefinitionsToConcept both reply with IfdDescription arrays,
        /// so the two results differ only in which operation and member produced them.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addCommentsToConceptResponse addCommentsToConcept(addCommentsToConceptRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addDefinitionsToConceptResponse addDefinitionsToConcept(addDefinitionsToConceptRequest request);

        /// <summary>
        /// addUser is the only add operation whose reply holds a single object, one IfdUser, rather
        /// than an array.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addUserResponse addUser(addUserRequest request);

        /// <summary>
        /// addOrganizations and addLanguages each send an array plus session_id and get an array of
        /// the same element type back.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addOrganizationsResponse addOrganizations(addOrganizationsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addLanguagesResponse addLanguages(addLanguagesRequest request);

        /// <summary>
        /// addConstrainedValues and removeConstrainedValues both reply with one IfdMeasure, not
        /// with a list of the values added or removed.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addConstrainedValuesResponse addConstrainedValues(addConstrainedValuesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removeConstrainedValuesResponse removeConstrainedValues(removeConstrainedValuesRequest request);

        /// <summary>
        /// addPreference and removePreference both reply with IfdOrganization arrays.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addPreferenceResponse addPreference(addPreferenceRequest request);

        /// <summary>
        /// addContextOwners and addContextUsers reply with IfdUser arrays, the same element type as
        /// getContextOwners and getContextUsers.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addContextOwnersResponse addContextOwners(addContextOwnersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addContextUsersResponse addContextUsers(addContextUsersRequest request);

        /// <summary>
        /// updateUser, updateOrganization, updateLanguage, updateConcept, updateValue and
        /// updateContext each send one object with session_id and get back one object of the same
        /// type.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        updateUserResponse updateUser(updateUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        updateOrganizationResponse updateOrganization(updateOrganizationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        updateLanguageResponse updateLanguage(updateLanguageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        updateConceptResponse updateConcept(updateConceptRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        updateValueResponse updateValue(updateValueRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        updateNameResponse updateName(updateNameRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        updateDescriptionResponse updateDescription(updateDescriptionRequest request);

        /// <summary>
        /// Both password updates answer with a plain string; updatePasswordForCurrentUser sends
        /// only new_password and session_id, naming no user.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        updatePasswordForUserResponse updatePasswordForUser(updatePasswordForUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        updatePasswordForCurrentUserResponse updatePasswordForCurrentUser(updatePasswordForCurrentUserRequest request);

        /// <summary>
        /// The two spelling corrections reply with one object of the type they correct: an IfdName
        /// here, an IfdDescription for correctSpellingForDescription.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        correctSpellingForNameResponse correctSpellingForName(correctSpellingForNameRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        correctSpellingForDescriptionResponse correctSpellingForDescription(correctSpellingForDescriptionRequest request);

        /// <summary>
        /// mergeDuplicates answers with a single IfdConcept, whereas searchForDuplicates answers
        /// with an array.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        mergeDuplicatesResponse mergeDuplicates(mergeDuplicatesRequest request);

        /// <summary>
        /// Removing a child or a parent replies with an IfdConceptInRelationship array, while
        /// removing a name, definition, comment or illustration replies with one IfdConcept.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removeChildFromConceptResponse removeChildFromConcept(removeChildFromConceptRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removeParentFromConceptResponse removeParentFromConcept(removeParentFromConceptRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removeNameFromConceptResponse removeNameFromConcept(removeNameFromConceptRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removeDefinitionFromConceptResponse removeDefinitionFromConcept(removeDefinitionFromConceptRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removeCommentFromConceptResponse removeCommentFromConcept(removeCommentFromConceptRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removeIllustrationFromConceptResponse removeIllustrationFromConcept(removeIllustrationFromConceptRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removePreferenceResponse removePreference(removePreferenceRequest request);

        /// <summary>
        /// removeContextOwner and removeContextUser reply with IfdUser arrays.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removeContextOwnerResponse removeContextOwner(removeContextOwnerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removeContextUserResponse removeContextUser(removeContextUserRequest request);

        /// <summary>
        /// getConcept returns one IfdConcept; getConceptsFromName, searchForConcepts and
        /// searchForDuplicates return arrays of them.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getConceptResponse getConcept(getConceptRequest request);

        /// <summary>
        /// getMeasuresForProperty returns an IfdMeasure array, getMeasure a single IfdMeasure.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getMeasuresForPropertyResponse getMeasuresForProperty(getMeasuresForPropertyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getMeasureResponse getMeasure(getMeasureRequest request);

        /// <summary>
        /// getLanguages, getContexts, getAllContexts, getOrganizations, getCurrentUserRights,
        /// getCurrentUser and getLoggedInUserList each send session_id and nothing else.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getLanguagesResponse getLanguages(getLanguagesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getContextOwnersResponse getContextOwners(getContextOwnersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getContextsResponse getContexts(getContextsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getAllContextsResponse getAllContexts(getAllContextsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getParentConceptsResponse getParentConcepts(getParentConceptsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getChildrenConceptsResponse getChildrenConcepts(getChildrenConceptsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getConceptsFromNameResponse getConceptsFromName(getConceptsFromNameRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getOrganizationsResponse getOrganizations(getOrganizationsRequest request);

        /// <summary>
        /// getConstrainedMeasures is the only operation that returns IfdMeasureInRelationship;
        /// getConstrainedValues returns plain IfdMeasure entries.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getConstrainedMeasuresResponse getConstrainedMeasures(getConstrainedMeasuresRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getConstrainedValuesResponse getConstrainedValues(getConstrainedValuesRequest request);

        /// <summary>
        /// The reply is a bare bool array, so only each flag's position distinguishes it.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCurrentUserRightsResponse getCurrentUserRights(getCurrentUserRightsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getContextUsersResponse getContextUsers(getContextUsersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getOrganizationMembersResponse getOrganizationMembers(getOrganizationMembersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCurrentUserResponse getCurrentUser(getCurrentUserRequest request);

        /// <summary>
        /// getTestBuffer sends size as a string, not a number, and gets one IfdName back.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getTestBufferResponse getTestBuffer(getTestBufferRequest request);

        /// <summary>
        /// getErrorMessage takes no session_id: its request holds only the int error_code, and the
        /// reply is a string.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getErrorMessageResponse getErrorMessage(getErrorMessageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        searchForConceptsResponse searchForConcepts(searchForConceptsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        searchForNamesResponse searchForNames(searchForNamesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        searchForDuplicatesResponse searchForDuplicates(searchForDuplicatesRequest request);

        /// <summary>
        /// login is the only operation that sends email and password; its reply is a single string
        /// in loginReturn.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        loginResponse login(loginRequest request);

        /// <summary>
        /// logout's reply class has no members, so a completed call yields an empty response object
        /// and no data.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        logoutResponse logout(logoutRequest request);

        /// <summary>
        /// sendPasswordToEmail sends only the email string and needs no session_id.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        sendPasswordToEmailResponse sendPasswordToEmail(sendPasswordToEmailRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getLoggedInUserListResponse getLoggedInUserList(getLoggedInUserListRequest request);

        /// <summary>
        /// getAPIVersion's request has no members, so its body is the empty getAPIVersion wrapper
        /// element alone.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getAPIVersionResponse getAPIVersion(getAPIVersionRequest request);

        /// <summary>
        /// addContexts follows the addConcepts pattern with IfdContext: new_contexts first,
        /// session_id second, an array back.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addContextsResponse addContexts(addContextsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        updateContextResponse updateContext(updateContextRequest request);

        /// <summary>
        /// addNamesToContext returns IfdName entries, while removeNameFromContext returns one
        /// IfdContext.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        addNamesToContextResponse addNamesToContext(addNamesToContextRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        removeNameFromContextResponse removeNameFromContext(removeNameFromContextRequest request);

        /// <summary>
        /// test replies with a single string in testReturn.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        testResponse test(testRequest request);

    }

    /// <summary>
    /// IsWrapped makes the whole body one getUsers element in the wrapper namespace with each body
    /// member as its child; since the SOAP action is empty, this element name is all that
    /// identifies the call, so WrapperName must match the operation.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUsers", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getUsersRequest {
        /// <summary>
        /// Namespace set to empty writes the child element unqualified, and with no Name given the
        /// element takes the field name, so renaming session_id renames the element sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    /// <summary>
    /// The reply body has to open with a getUsersResponse element; a reply under any other element
    /// name does not map onto this class.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUsersResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getUsersResponse {
        /// <summary>
        /// Stays null when the reply has no getUsersReturn element, so callers have to treat null
        /// and an empty array as two different results.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] getUsersReturn;
    }

    /// <summary>
    /// Body members are written in ascending Order: new_concepts first, then session_id; swapping
    /// the numbers swaps the elements in the XML.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addConcepts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addConceptsRequest {
        /// <summary>
        /// IfdConcept has no members, so each entry goes out as an empty element whatever object
        /// the caller put in the array.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept[] new_concepts;
        /// <summary>
        /// Order 1 places session_id after the payload, the slot it takes in every two-member
        /// request in this file except loginRequest, which has none.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addConceptsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addConceptsResponse {
        /// <summary>
        /// XmlSerializer builds new IfdConcept instances for this array, so they are distinct
        /// objects from the entries of new_concepts.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept[] addConceptsReturn;
    }

    /// <summary>
    /// The payload field is named values, and that name is also the element name written inside the
    /// addValues wrapper.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addValues", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addValuesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdValue[] values;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addValuesResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addValuesResponse {
        /// <summary>
        /// Null when the reply omits addValuesReturn, as with every reference-typed reply member in
        /// this file.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdValue[] addValuesReturn;
    }

    /// <summary>
    /// The reply's one member is an array of IfdConceptInRelationship, not of IfdConcept.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addParentsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addParentsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] addParentsReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addChildrenResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addChildrenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] addChildrenReturn;
    }

    /// <summary>
    /// addNamesToConcept and addNamesToContext return the same IfdName element type under
    /// differently named members.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addNamesToConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addNamesToConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName[] addNamesToConceptReturn;
    }

    /// <summary>
    /// Comments and definitions share IfdDescription; only the member name
    /// addCommentsToConceptReturn or addDefinitionsToConceptReturn differs between the two replies.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCommentsToConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addCommentsToConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdDescription[] addCommentsToConceptReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addDefinitionsToConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addDefinitionsToConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdDescription[] addDefinitionsToConceptReturn;
    }

    /// <summary>
    /// Single-object reply: addUserReturn is one IfdUser, and it is null if the reply body has no
    /// such element.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addUserResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser addUserReturn;
    }

    /// <summary>
    /// organizations is the Order 0 member and also the element name for the array in the body.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addOrganizations", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addOrganizationsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization[] organizations;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addOrganizationsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addOrganizationsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization[] addOrganizationsReturn;
    }

    /// <summary>
    /// languages comes first and session_id second, matching the other add requests.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addLanguages", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addLanguagesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdLanguage[] languages;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addLanguagesResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addLanguagesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdLanguage[] addLanguagesReturn;
    }

    /// <summary>
    /// Carries one IfdMeasure and no array of values.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addConstrainedValuesResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addConstrainedValuesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasure addConstrainedValuesReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeConstrainedValuesResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeConstrainedValuesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasure removeConstrainedValuesReturn;
    }

    /// <summary>
    /// Same IfdOrganization array element type as removePreference returns.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addPreferenceResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addPreferenceResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization[] addPreferenceReturn;
    }

    /// <summary>
    /// The owners list comes back as IfdUser entries, like the users list in
    /// addContextUsersResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addContextOwnersResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addContextOwnersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] addContextOwnersReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addContextUsersResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addContextUsersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] addContextUsersReturn;
    }

    /// <summary>
    /// user is sent as one IfdUser element ahead of session_id; the reply's IfdUser is a separate,
    /// newly deserialized object.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateUser", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateUserRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser user;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="updateUserResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser updateUserReturn;
    }

    /// <summary>
    /// organization is one IfdOrganization element, Order 0, followed by session_id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateOrganization", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateOrganizationRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization organization;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="updateOrganizationResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateOrganizationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization updateOrganizationReturn;
    }

    /// <summary>
    /// language is one IfdLanguage element, Order 0, followed by session_id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateLanguage", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateLanguageRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdLanguage language;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="updateLanguageResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateLanguageResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdLanguage updateLanguageReturn;
    }

    /// <summary>
    /// concept is one IfdConcept element, Order 0, followed by session_id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateConceptRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept concept;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="updateConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept updateConceptReturn;
    }

    /// <summary>
    /// The field named value becomes an element named value in the body; it is an ordinary field
    /// name in C# here.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateValue", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateValueRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdValue value;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="updateValueResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateValueResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdValue updateValueReturn;
    }

    /// <summary>
    /// Reply holds one IfdName, the type updated by updateName.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateNameResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateNameResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName updateNameReturn;
    }

    /// <summary>
    /// Reply holds one IfdDescription, the type updated by updateDescription.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateDescriptionResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateDescriptionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdDescription updateDescriptionReturn;
    }

    /// <summary>
    /// A plain string reply; no object is returned for this password change.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="updatePasswordForUserResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updatePasswordForUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string updatePasswordForUserReturn;
    }

    /// <summary>
    /// new_password is written as a string element before session_id, the same Order layout as the
    /// other two-member requests.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="updatePasswordForCurrentUser", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updatePasswordForCurrentUserRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string new_password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="updatePasswordForCurrentUserResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updatePasswordForCurrentUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string updatePasswordForCurrentUserReturn;
    }

    /// <summary>
    /// name carries one IfdName; since IfdName has no members, the element sent is empty.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="correctSpellingForName", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class correctSpellingForNameRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName name;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="correctSpellingForNameResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class correctSpellingForNameResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName correctSpellingForNameReturn;
    }

    /// <summary>
    /// description carries one IfdDescription ahead of session_id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="correctSpellingForDescription", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class correctSpellingForDescriptionRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdDescription description;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="correctSpellingForDescriptionResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class correctSpellingForDescriptionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdDescription correctSpellingForDescriptionReturn;
    }

    /// <summary>
    /// One merged IfdConcept comes back, not an array.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="mergeDuplicatesResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class mergeDuplicatesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept mergeDuplicatesReturn;
    }

    /// <summary>
    /// The reply after removing a child is a relationship array, the same type returned by
    /// removeParentFromConcept.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeChildFromConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeChildFromConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] removeChildFromConceptReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeParentFromConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeParentFromConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] removeParentFromConceptReturn;
    }

    /// <summary>
    /// Removing a name answers with one IfdConcept rather than with the IfdName removed.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeNameFromConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeNameFromConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept removeNameFromConceptReturn;
    }

    /// <summary>
    /// Removing a definition answers with one IfdConcept rather than an IfdDescription.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDefinitionFromConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeDefinitionFromConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept removeDefinitionFromConceptReturn;
    }

    /// <summary>
    /// Removing a comment answers with one IfdConcept, like removing a definition.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCommentFromConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeCommentFromConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept removeCommentFromConceptReturn;
    }

    /// <summary>
    /// Removing an illustration answers with one IfdConcept as well.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeIllustrationFromConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeIllustrationFromConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept removeIllustrationFromConceptReturn;
    }

    /// <summary>
    /// The reply is an IfdOrganization array, matching addPreferenceResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removePreferenceResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removePreferenceResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization[] removePreferenceReturn;
    }

    /// <summary>
    /// The reply is an IfdUser array, matching removeContextUserResponse.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeContextOwnerResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeContextOwnerResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] removeContextOwnerReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeContextUserResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeContextUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] removeContextUserReturn;
    }

    /// <summary>
    /// A single IfdConcept, null when the reply body has no getConceptReturn element.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConceptResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getConceptResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept getConceptReturn;
    }

    /// <summary>
    /// Array reply of IfdMeasure; getMeasureResponse below holds just one.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMeasuresForPropertyResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getMeasuresForPropertyResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasure[] getMeasuresForPropertyReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getMeasureResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getMeasureResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasure getMeasureReturn;
    }

    /// <summary>
    /// session_id is the only member, so the body is the getLanguages wrapper with one child.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getLanguages", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getLanguagesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getLanguagesResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getLanguagesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdLanguage[] getLanguagesReturn;
    }

    /// <summary>
    /// context_guid is a plain string at Order 0 ahead of session_id; nothing here checks its
    /// format.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getContextOwners", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getContextOwnersRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getContextOwnersResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getContextOwnersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] getContextOwnersReturn;
    }

    /// <summary>
    /// getContexts and getAllContexts send bodies that differ only in the wrapper element name,
    /// each with session_id alone.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getContexts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getContextsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getContextsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getContextsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext[] getContextsReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllContexts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getAllContextsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllContextsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getAllContextsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext[] getAllContextsReturn;
    }

    /// <summary>
    /// Parent and child lookups both reply with IfdConceptInRelationship arrays.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getParentConceptsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getParentConceptsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] getParentConceptsReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getChildrenConceptsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getChildrenConceptsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] getChildrenConceptsReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getConceptsFromNameResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getConceptsFromNameResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept[] getConceptsFromNameReturn;
    }

    /// <summary>
    /// session_id is the only member of this request.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getOrganizations", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getOrganizationsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getOrganizationsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getOrganizationsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization[] getOrganizationsReturn;
    }

    /// <summary>
    /// The only reply in this file built from IfdMeasureInRelationship.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConstrainedMeasuresResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getConstrainedMeasuresResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasureInRelationship[] getConstrainedMeasuresReturn;
    }

    /// <summary>
    /// Named for values but typed as an IfdMeasure array.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConstrainedValuesResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getConstrainedValuesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasure[] getConstrainedValuesReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurrentUserRights", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getCurrentUserRightsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    /// <summary>
    /// Each bool is written as its own element in the array; a missing member leaves the field
    /// null, not an empty array.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurrentUserRightsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getCurrentUserRightsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public bool[] getCurrentUserRightsReturn;
    }

    /// <summary>
    /// context_guid comes first, session_id second, the same layout as getContextOwnersRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getContextUsers", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getContextUsersRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getContextUsersResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getContextUsersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] getContextUsersReturn;
    }

    /// <summary>
    /// organization_guid is a plain string at Order 0, ahead of session_id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getOrganizationMembers", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getOrganizationMembersRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string organization_guid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getOrganizationMembersResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getOrganizationMembersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] getOrganizationMembersReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurrentUser", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getCurrentUserRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    /// <summary>
    /// One IfdUser, null when the reply omits getCurrentUserReturn.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurrentUserResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getCurrentUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser getCurrentUserReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getTestBuffer", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getTestBufferRequest {
        /// <summary>
        /// size is typed as a string, so any text the caller sets is sent as is, with no numeric
        /// check here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string size;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getTestBufferResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getTestBufferResponse {
        /// <summary>
        /// The test buffer comes back as one IfdName.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName getTestBufferReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getErrorMessage", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getErrorMessageRequest {
        /// <summary>
        /// int is a value type, so error_code is always written, as 0 if the caller never sets it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int error_code;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getErrorMessageResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getErrorMessageResponse {
        /// <summary>
        /// The message is a plain string, null if the element is missing from the reply.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string getErrorMessageReturn;
    }

    /// <summary>
    /// Search results arrive as an IfdConcept array; searchForNames below returns IfdName entries
    /// instead.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="searchForConceptsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class searchForConceptsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept[] searchForConceptsReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="searchForNamesResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class searchForNamesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName[] searchForNamesReturn;
    }

    /// <summary>
    /// concept is the one IfdConcept to match against, sent before session_id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="searchForDuplicates", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class searchForDuplicatesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept concept;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="searchForDuplicatesResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class searchForDuplicatesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept[] searchForDuplicatesReturn;
    }

    /// <summary>
    /// login's request holds only email and password, with no session_id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="login", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class loginRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string email;
        /// <summary>
        /// password is Order 1, so it is written after email inside the login wrapper.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="loginResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class loginResponse {
        /// <summary>
        /// The login result is a single string, null if the element is absent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string loginReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="logout", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class logoutRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    /// <summary>
    /// No body members: the reply is just the empty logoutResponse wrapper element.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="logoutResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class logoutResponse {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="sendPasswordToEmail", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class sendPasswordToEmailRequest {
        /// <summary>
        /// email is the only member, so the body carries nothing but this address string.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string email;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="sendPasswordToEmailResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class sendPasswordToEmailResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string sendPasswordToEmailReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getLoggedInUserList", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getLoggedInUserListRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    /// <summary>
    /// The logged-in list comes back as IfdUser entries.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getLoggedInUserListResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getLoggedInUserListResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] getLoggedInUserListReturn;
    }

    /// <summary>
    /// No members, so this request sends only the empty getAPIVersion wrapper.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAPIVersion", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getAPIVersionRequest {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAPIVersionResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getAPIVersionResponse {
        /// <summary>
        /// The API version arrives as a plain string.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string getAPIVersionReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addContexts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addContextsRequest {
        /// <summary>
        /// new_contexts is the array payload, written before session_id.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext[] new_contexts;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addContextsResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addContextsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext[] addContextsReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="updateContext", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateContextRequest {
        /// <summary>
        /// context is one IfdContext element, Order 0, followed by session_id.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext context;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="updateContextResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateContextResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext updateContextReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addNamesToContextResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addNamesToContextResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName[] addNamesToContextReturn;
    }

    /// <summary>
    /// Removing a name from a context answers with one IfdContext, just as removing a name from a
    /// concept answers with one IfdConcept.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeNameFromContextResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeNameFromContextResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext removeNameFromContextReturn;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="testResponse", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class testResponse {
        /// <summary>
        /// The test result is a single string, null if the reply omits testReturn.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string testReturn;
    }
}
