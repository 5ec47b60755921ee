/*
 * A typed Exception with no added members. Its four constructors forward a message, an inner
 * exception or serialization data to the base class.
 */
using System;

namespace BDConfigTepl.Exceptions
{
    public class USPDInsertException:Exception
    {
        public USPDInsertException():base()
        {
        }

        /// <summary>
        /// Serialization constructor for deserialized instances.
        /// </summary>
        protected USPDInsertException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        { }
        
        public USPDInsertException(string str):base(str)
        {
        }

        public USPDInsertException(string str, Exception ex) :
            base(str, ex)
        { }
    }
}
