using System;
using BDConfigTepl.PropertyNames;

namespace ConvertorsEdit
{
    /// <summary>
    /// Помечает свойство узла, показываемое в редакторе: id - значение члена перечисления Type,
    /// у которого CommentDescriptAttr задаёт имя и описание свойства.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Constructor)]
    public class AtrebuteTaget : Attribute
    {
        public AtrebuteTaget(int id) : this(id, typeof(NameProperty))
        {
        }

        public AtrebuteTaget(int id, Type type)
        {
            this.id = id;
            Type = type;
        }

        /// <summary>
        /// Свойство, названное ключом (TepBlockPrefixD): id - член NameProperty с тем же именем.
        /// </summary>
        public AtrebuteTaget(string key) : this((int)Enum.Parse(typeof(NameProperty), key, true))
        {
        }

        public int id { get; }

        public Type Type { get; }
    }

    /// <summary>
    /// Имя (Description) и описание (Comment) члена перечисления для редактора свойств.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CommentDescriptAttr : Attribute
    {
        public CommentDescriptAttr(string description, string comment)
        {
            Description = description;
            Comment = comment;
        }

        public string Description { get; }

        public string Comment { get; }
    }

    /// <summary>
    /// Свойство конфигурации соединения, которое показывается и на узле соединения.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BringToConnectNodePropertyAttribute : Attribute
    {
    }
}
