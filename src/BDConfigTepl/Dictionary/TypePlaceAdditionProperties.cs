/*
 * Container node holding the additional properties of a place type; its children are read as
 * TypePlaceAdditionProperty. A dictionary keyed by property id serves lookups, and it reflects the
 * children only as of the last RefrashCacheTypeAdditionalPropertys call. Loading stores the
 * database connection and reads nothing itself.
 */
namespace BDConfigTepl.Dictionary
{
    using ConvertorsEdit;
    using Storgs;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    [Serializable]
    [TypeConverter(typeof(NodeConverterBase))]
    public class TypePlaceAdditionProperties : NodeConfig
    {
        /// <summary>
        /// Id-to-property map filled only by RefrashCacheTypeAdditionalPropertys; children added
        /// later are missing until the next refresh.
        /// </summary>
        private Dictionary<int, TypePlaceAdditionProperty> _CacheTypeAdditionalPropertys = new Dictionary<int, TypePlaceAdditionProperty>();

        public TypePlaceAdditionProperties()
                : base(TypeNodeConfig.PropertysTypePlace)
        {
            id = 0;
        }

        public TypePlaceNode ParentTepePlaceNode
        {
            get
            {
                return (TypePlaceNode)ParentNode;
            }
        }

        public TypePlaceAdditionProperty[] PropertysNod
        {
            get
            {
                // Cast throws InvalidCastException if any child is not a
                // TypePlaceAdditionProperty.
                return m_Childs.Cast<TypePlaceAdditionProperty>().ToArray();
            }
        }

        public TypePlaceAdditionProperty CacheTypeAdditionalPropertys(int idprop)
        {
            // Throws KeyNotFoundException for an id absent from the cache, including every id
            // before the first refresh.
            return _CacheTypeAdditionalPropertys[idprop];
        }

        public void RefrashCacheTypeAdditionalPropertys()
        {
            _CacheTypeAdditionalPropertys.Clear();

            foreach (TypePlaceAdditionProperty nde in PropertysNod)
            {
                // Dictionary.Add throws ArgumentException if two children share an id, for example
                // two new properties that still have the same default id.
                _CacheTypeAdditionalPropertys.Add(nde.id, nde);
            }
        }

        public TypePlaceAdditionProperty NewPropertyTypePlace()
        {
            TypePlaceAdditionProperty nobj = new TypePlaceAdditionProperty();
            AddChild(nobj);
            // Only the parameterless overload makes this call after attaching the new child; the
            // overload taking values does not.
            nobj.UpdateObjectsWhichHaveParentPlaceType();
            return nobj;
        }

        public TypePlaceAdditionProperty NewPropertyTypePlace(int _idprop, string name, string comment, string defaultvalue, BDConfigTepl.TypeValueBD typevalue, bool canwrite)
        {
            TypePlaceAdditionProperty nobj = new TypePlaceAdditionProperty(_idprop, name, comment, defaultvalue, typevalue, canwrite);
            AddChild(nobj);
            return nobj;
        }

        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // Keeps the connection and reports success without loading any child properties.
            _BDConnect = bdconnect;
            return StorageResponce.Successful;
        }
    }
}
