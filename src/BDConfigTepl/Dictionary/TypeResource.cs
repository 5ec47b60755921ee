/*
 * Models a resource type in the configuration tree, with groups beneath it that hold the resource
 * parameters. A TypeResource creates its TypeResourceGroup children, and each group creates its
 * parameter children, through AddChild. The parent getters walk back up by casting ParentNode.
 * Name setters set isChanged and raise OnChangProperty with a PropertyChangeArg carrying a
 * PropertyNames id. The loading constructors clear isChanged after filling fields, so loaded nodes
 * start unedited.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace BDConfigTepl.Dictionary
{
	[Serializable()]
	[TypeConverter(typeof(ConvertorsEdit.NodeConverterBase))]
	public class TypeResource : IconNodeConfig
	{
		string _Сomment = string.Empty;
		public TypeResource()
			: base(TypeNodeConfig.ResourseType)
		{
		}
		public TypeResource(string icon_data)
			: base(TypeNodeConfig.ResourseType, icon_data)
		{
		}

		/// <summary>
		/// Loaded from the database: sets the id, name and comment directly, then clears isChanged so a
		/// freshly loaded node does not count as edited.
		/// </summary>
		public TypeResource(long idtyp, string name, string icon_data, string comment = "")
			: this(icon_data)
		{
			// In the default unchecked context, the cast keeps only the low 32 bits of idtyp.
			this.id = (int)idtyp;
			this.displayname = name;
			// A null comment is stored as an empty string, so Comment does not return null after
			// this constructor.
			_Сomment = comment ?? string.Empty;
			this.isChanged = false;
		}

		public TypesResource ParentTypesResource
		{
			get { return (TypesResource)ParentNode; }
		}

		[ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.TypeResourceComment)]
		public string Comment
		{
			get { return _Сomment; }
			// Marks the node edited but, unlike DisplayName, raises no property-change event.
			set
			{
				_Сomment = value;
				isChanged = true;
			}
		}
		[ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.TypeResourceName)]
		[TeplXmlSerialize()]
		public override string DisplayName
		{
			get
			{
				return base.DisplayName;
			}
			set
			{
				// The argument carries the new value, but the event fires only after the name and
				// isChanged are updated, so listeners see the node already flagged.
				PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.TypeResourceName, value, true);
				base.DisplayName = value;
				this.isChanged = true;
				OnChangProperty(arg);
			}
		}

		public TypeResourceGroup[] TypeResourceGroups
		{
			// OfType skips children of any other type instead of failing.
			get { return ChildNod.OfType<TypeResourceGroup>().ToArray(); }
		}

		public TypeResourceGroup NewTypeResourceGroup()
		{
			TypeResourceGroup res = new TypeResourceGroup();
			this.AddChild(res);
			return res;
		}

		public TypeResourceGroup NewTypeResourceGroup(string name)
		{
			TypeResourceGroup res = new TypeResourceGroup(name);
			this.AddChild(res);
			return res;
		}
		protected override string GetIconPreffix()
		{
			return StringDecryptor.GetString(-1711322073);
		}
	}



	[Serializable()]
	[TypeConverter(typeof(ConvertorsEdit.NodeConverterBase))]
	public class TypeResourceGroup : NodeConfig
	{
		string _Сomment = string.Empty;
		public TypeResourceGroup()
			: base(TypeNodeConfig.TypeGroupParametrRes)
		{
		}
		public TypeResourceGroup(string name) : this()
		{
			this.id = (int)0;
			this.displayname = name;
			this.isChanged = false;
		}

		public TypeResource ParentTypeResource
		{
			get { return (TypeResource)ParentNode; }
		}

		public TypeResourceParameter[] TypeResourceParameter
		{
			// Unlike OfType in TypeResource, Cast requires every child to be a
			// TypeResourceParameter.
			get { return m_Childs.Cast<TypeResourceParameter>().ToArray(); }
		}

		[ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.TypeResourceGroupName)]
		public override string DisplayName
		{
			get
			{
				return base.DisplayName;
			}
			set
			{
				PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.TypeResourceGroupName, value, true);
				base.DisplayName = value;
				// Renaming a group flags each of its parameters as changed, not the group itself,
				// before the event is raised.
				foreach (TypeResourceParameter resPar in TypeResourceParameter)
					resPar.IsChanged = true;
				OnChangProperty(arg);
			}
		}


		public TypeResourceParameter NewTypeResourceParameter()
		{
			TypeResourceParameter res = new TypeResourceParameter();
			AddChild(res);
			return res;
		}
		public TypeResourceParameter NewTypeResourceParameter(long idtyp, string name, string comment, string resindefer)
		{
			TypeResourceParameter res = new TypeResourceParameter(idtyp, name, comment, resindefer);
			this.AddChild(res);
			return res;
		}
	}
}
