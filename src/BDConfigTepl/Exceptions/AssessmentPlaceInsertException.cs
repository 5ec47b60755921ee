/*
 * An exception type with no members of its own. The four constructors forward a message, an inner
 * exception or serialization state unchanged to Exception, and its use comes only from its type.
 */
using System;

namespace BDConfigTepl.Exceptions
{
  public  class AssessmentPlaceInsertException:Exception
    {
        public AssessmentPlaceInsertException():base()
        {
        }

        /// <summary>
        /// Called during deserialization to rebuild the exception.
        /// </summary>
        protected AssessmentPlaceInsertException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        { }
        
        public AssessmentPlaceInsertException(string str):base(str)
        {
        }

        public AssessmentPlaceInsertException(string str, Exception ex) :
            base(str, ex)
        { }

    }
}
