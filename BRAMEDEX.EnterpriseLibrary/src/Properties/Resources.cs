/*
 * Format strings for exception messages, each with numbered placeholders; the argument order
 * differs from one message to the next, so check it before passing values.
 */
using System.Globalization;

namespace BRAMEDEX.EnterpriseLibrary.Properties
{
    /// <summary>
    /// The messages that the object query runner formats into its exceptions.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The culture the messages are formatted with; null means the current culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ExceptionMappingReferenceIsInvalid
        {
            // Arguments: {0} the mapping set, {1} the object.
            get { return "The mapping reference to object '{1}' of mapping set '{0}' is invalid: the mapping or one of its bindings is not configured."; }
        }

        internal static string ExceptionInvalidObjectMapping
        {
            get { return "Invalid object mapping: {0} (mapping set '{1}', object '{2}')."; }
        }

        internal static string ExceptionCollectionPropertyIsInvalid
        {
            get { return "The property of collection binding '{0}' of object '{2}' in mapping set '{1}' is not an IList."; }
        }

        internal static string ExceptionForeignKeyPropertyNotFound
        {
            // Takes only {0}, the binding name.
            get { return "Collection binding '{0}' has neither a joint binding nor a joint column to load its items by."; }
        }

        internal static string ExceptionBindingPropertyNotFound
        {
            get { return "Property or binding '{0}' not found for object '{2}' of mapping set '{1}'."; }
        }

        internal static string ExceptionCollectionPropertyUndefined
        {
            // Takes four arguments: {0} property, {1} binding, {2} mapping set, {3} object; for
            // example "Items", "lines", "main", "Order" gives "Property 'Items' holds a list, but
            // binding 'lines' of object 'Order' in mapping set 'main' is not marked as a
            // collection."
            get { return "Property '{0}' holds a list, but binding '{1}' of object '{3}' in mapping set '{2}' is not marked as a collection."; }
        }
    }
}
