/*
 * A separate exception type that adds nothing to Exception. Its constructors pass an optional
 * message, an inner exception or serialization data to the base, so callers can catch it by type
 * alone.
 */
using System;

namespace BDConfigTepl.Exceptions
{
  public  class AssessmentParametersInsertException:Exception
    {
        public AssessmentParametersInsertException():base()
        {
        }

        /// <summary>
        /// Serialization constructor, used when an instance is deserialized.
        /// </summary>
        protected AssessmentParametersInsertException(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context): base(info, context)
        { }
        
        public AssessmentParametersInsertException(string str):base(str)
        {
        }

        public AssessmentParametersInsertException(string str, Exception ex) :
            base(str, ex)
        { }

    }
}
