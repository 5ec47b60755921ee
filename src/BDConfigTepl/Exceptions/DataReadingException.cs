/*
 * A plain Exception subclass that callers can catch by type. Its constructors forward an optional
 * message, an inner exception or serialization data to the base.
 */
using System;

namespace BDConfigTepl.Exceptions
{
    public class DataReadingException:Exception
    {
        public DataReadingException():base()
        {
        }

        /// <summary>
        /// Serialization constructor for rebuilding an instance.
        /// </summary>
        protected DataReadingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        { }
        
        public DataReadingException(string str):base(str)
        {
        }

        public DataReadingException(string str, Exception ex) :
            base(str, ex)
        { }

    }
}
