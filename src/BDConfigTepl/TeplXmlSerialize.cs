/*
 * Attribute with two boolean flags, ParentRef and SearchByHash, both false unless set where the
 * attribute is applied.
 */
using System;
using System.Xml.Serialization;

namespace BDConfigTepl
{
    public class TeplXmlSerialize:Attribute
    {
        bool _ParentRef, _SearchByHash;
        public TeplXmlSerialize()
        {
        }

        public bool ParentRef { get => _ParentRef; set => _ParentRef = value; }
        public bool SearchByHash { get => _SearchByHash; set => _SearchByHash = value; }
    }
}
