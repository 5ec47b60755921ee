/*
 * Inherits all behaviour from NodeConverterBase unchanged, adding only a parameterless
 * constructor.
 */
using System.Drawing.Design;
using System.Xml.Serialization;

namespace ConvertorsEdit
{
    public class TypesConnectedConverter : NodeConverterBase
    {
        public TypesConnectedConverter() : base() { }        
    }
}
