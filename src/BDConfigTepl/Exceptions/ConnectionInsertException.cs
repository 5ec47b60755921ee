/*
 * A marker exception type with no extra state. Its constructors mirror those of Exception and
 * forward message, cause or serialization data directly to the base.
 */
using System;

namespace BDConfigTepl.Exceptions
{
    public class ConnectionInsertException:Exception
    {
        public ConnectionInsertException():base()
        {
        }

        /// <summary>
        /// Serialization constructor for deserialized instances.
        /// </summary>
        protected ConnectionInsertException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        { }
        
        public ConnectionInsertException(string str):base(str)
        {
        }

        public ConnectionInsertException(string str, Exception ex) :
            base(str, ex)
        { }
    }
}
