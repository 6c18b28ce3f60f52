using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ArchiCAD;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    /// <summary>
    /// Base class for all external classes
    /// </summary>
    public abstract class ACExternalItem : IArchiCadExternalItem
    {
        protected ACExternalItem(ACCallbackHandler callbackHandler, AcElementInfo elemInfo)
        {
            Guid = elemInfo.Guid;
            IsEditable = elemInfo.IsEditable;
            IsKeyParamDefined = elemInfo.IsKeyParamDefined;
            CallbackHandler = callbackHandler;
            ParamsToSet = new Dictionary<IExternalAttributeDefinition, object>();
            MissingAttributes = new List<IExternalAttributeDefinition>();
            ReadOnlyAttributes = new List<IExternalAttributeDefinition>();
        }

        public abstract string Label { get;}

        /// <summary>
        /// A backreference to ArchiCAD's CallbackHandler
        /// </summary>
        protected readonly ACCallbackHandler CallbackHandler;

        /// <summary>
        /// ArchiCAD Unique Identifier of this Element
        /// </summary>
        public string Guid { get; private set; }

        public bool IsKeyParamDefined { get; protected set; }

        /// <summary>
        /// True, if this item is editable in ArchiCAD
        /// </summary>
        public bool IsEditable { get; protected set; }

        /// <summary>
        /// A List of ExternalAttributeDefintions which should be set but haven't been defined
        /// </summary>
        public List<IExternalAttributeDefinition> MissingAttributes { get; private set; }

        /// <summary>
        /// A List of ExternalAttributeDefinitions which couldn't be set since they are readonly
        /// </summary>
        public List<IExternalAttributeDefinition> ReadOnlyAttributes { get; private set; }

        public Dictionary<IExternalAttributeDefinition, object> GetParameterValues(IEnumerable<IExternalAttributeDefinition> param)
        {
            // The sequence is materialised once so its order matches the key array sent to
            // ArchiCAD.
            var parameters = param as IExternalAttributeDefinition[] ?? param.ToArray();

            var keyStrings = parameters.Select(p => p.StringId).ToArray();
            var values = CallbackHandler.GetParameters(Guid, keyStrings);

            // Values are paired with definitions by position, so GetParameters must return them in
            // the same order as keyStrings; two definitions with equal StringId make ToDictionary
            // throw.
            var dictionary = Enumerable.Range(0, parameters.Length)
                .ToDictionary(i => parameters[i], i => (object) values[i].Value);

            return dictionary;
        }

        public object GetElementValue(IExternalAttributeDefinition fromDefinition)
        {
            var values = CallbackHandler.GetParameters(Guid, new[] { fromDefinition.StringId });

            return values[0].Value;
        }

        public bool SetElementValue(object value, IExternalAttributeDefinition toDefinition, bool skipMissingParams = true, bool skipReadOnlyParams = true)
        {
            // Parameters already known to be missing or read-only are not queued again; the skip
            // flag decides whether that still counts as success.
            if (MissingAttributes.Contains(toDefinition)) return skipMissingParams;
            if (ReadOnlyAttributes.Contains(toDefinition)) return skipReadOnlyParams;

            // Setting the same parameter twice before a commit keeps only the last value.
            if (ParamsToSet.ContainsKey(toDefinition))
            {
                ParamsToSet[toDefinition] = value;
            }
            else
            {
                ParamsToSet.Add(toDefinition, value);
            }

            return true;
        }

        public bool CommitChanges(bool skipMissingParams, bool skipReadOnlyParams)
        {
            // Null is sent as an empty string, and other values are formatted with the invariant
            // culture so numbers do not depend on the user's locale.
            var values = ParamsToSet.Select(p => new ParameterValue(p.Key.StringId, p.Value == null ? string.Empty : Convert.ToString(p.Value, CultureInfo.InvariantCulture))).ToArray();
            var result = CallbackHandler.SetParameters(Guid, values);

            // When a missing or read-only parameter is not allowed to be skipped, the method
            // returns early and leaves ParamsToSet unchanged, so the queued values stay pending.
            if ((!skipMissingParams && result.Any(p => !p.IsDefined)) || (!skipReadOnlyParams && result.Any(p => !p.IsEditable)))
            {
                return false;
            }

            foreach (var modelParam in result)
            {
                if (!modelParam.IsDefined)
                {
                    // Matching goes by ParamName against StringId so later SetElementValue calls
                    // for this definition are short-circuited.
                    MissingAttributes.AddUnique(ParamsToSet.First(p => p.Key.StringId == modelParam.ParamName).Key);
                }
                else if (!modelParam.IsEditable)
                {
                    ReadOnlyAttributes.AddUnique(ParamsToSet.First(p => p.Key.StringId == modelParam.ParamName).Key);
                }

            }

            // Queued values are cleared only after a successful commit.
            ParamsToSet.Clear();

            return true;
        }

        public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
        {
            return true;
        }

        /// <summary>
        ///     Retrieves the names and the values of all required parameters
        /// </summary>
        protected abstract void GetNameAndLabel();

        /// <summary>
        ///     Stores all values until we commit all the changes
        /// </summary>
        protected readonly Dictionary<IExternalAttributeDefinition, object> ParamsToSet;
    }

    /// <summary>
    /// A Wrapper for an ExternalItem which caches the parameter values for faster access
    /// </summary>
    /// <typeparam name="TExternalItem">A class which provides a public GetParameterValues method</typeparam>
    public class ACExternalItemWrapper<TExternalItem> : IItemWrapper<TExternalItem>
        where TExternalItem : ACExternalItem
    {
        private readonly TExternalItem wrappedItem;
        private readonly Dictionary<IExternalAttributeDefinition, object> parameterValues;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="item">item to be wrapped</param>
        /// <param name="attributeDefinitions">Attributes to fetch from the item</param>
        public ACExternalItemWrapper(TExternalItem item, IEnumerable<IExternalAttributeDefinition> attributeDefinitions)
        {
            wrappedItem = item;
            // All configured values are fetched from ArchiCAD in one call when the wrapper is
            // built, and reads after that are served from this cache.
            parameterValues = wrappedItem.GetParameterValues(attributeDefinitions);
        }

        /// <summary>
        ///     Returns the wrapped item
        /// </summary>
        public TExternalItem Content
        {
            get { return wrappedItem; }
        }

        public string Label
        {
            get { return wrappedItem.Label; }
        }

        public List<IExternalAttributeDefinition> MissingAttributes
        {
            get { return wrappedItem.MissingAttributes; }
        }

        public object GetElementValue(IExternalAttributeDefinition fromDefinition)
        {
            // Definitions that were not pre-fetched fall back to a separate call to ArchiCAD for
            // each read.
            if (!parameterValues.ContainsKey(fromDefinition))
            {
                return wrappedItem.GetElementValue(fromDefinition);
            }

            return parameterValues[fromDefinition];
        }

        public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
        {
            return wrappedItem.ElementHasParam(externalAttributeDefinition);
        }
    }

    /// <summary>
    /// A factory class to wrap ExternalItems into a WrappedExternalItem
    /// </summary>
    /// <typeparam name="TExternalItem">A class which provides a public GetParameterValues method</typeparam>
    public class ACExternalItemWrapperFactory<TExternalItem> : IItemWrapperFactory<TExternalItem>
        where TExternalItem : ACExternalItem
    {
        public IItemWrapper<TExternalItem> WrapItem(TExternalItem item, IEnumerable<IExternalAttributeDefinition> attributes)
        {
            return new ACExternalItemWrapper<TExternalItem>(item, attributes);
        }
    }
}
