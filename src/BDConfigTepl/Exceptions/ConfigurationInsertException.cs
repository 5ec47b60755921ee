/*
 * Adds only a type to Exception. Each constructor hands its message, inner exception or
 * serialization data to the matching base constructor, so handlers can filter on this class.
 */
using System;

namespace BDConfigTepl.Exceptions
{
    public class ConfigurationInsertException:Exception
    {
        public ConfigurationInsertException():base()
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data.
        /// </summary>
        protected ConfigurationInsertException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        { }
        
        public ConfigurationInsertException(string str):base(str)
        {
        }

        public ConfigurationInsertException(string str, Exception ex) :
            base(str, ex)
        { }
    }
}
