/*
 * Exception subclass with no data of its own. Message, inner exception and serialization data pass
 * straight through its constructors to Exception.
 */
using System;

namespace BDConfigTepl.Exceptions
{
    public class DeviceInsertException:Exception
    {
        public DeviceInsertException():base()
        {
        }

        /// <summary>
        /// Restores an instance from serialized state.
        /// </summary>
        protected DeviceInsertException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        { }
        
        public DeviceInsertException(string str):base(str)
        {
        }

        public DeviceInsertException(string str, Exception ex) :
            base(str, ex)
        { }

    }
}
