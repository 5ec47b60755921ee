/*
 * Exposes the property identifiers of the accounting-object editor as int constants copied from
 * NameProperty members, so callers can refer to them as AssessmentConfigEditor.EditorType members.
 */
using BDConfigTepl.PropertyNames;

namespace MainConfig
{
    /// <summary>
    /// Редактор объекта учёта. EditorType - идентификаторы его свойств (члены NameProperty).
    /// </summary>
    public class AssessmentConfigEditor
    {
        public static class EditorType
        {
            public const int Edit_Name = (int)NameProperty.NamePlace;
            public const int Comment = (int)NameProperty.CommentPlace;
            public const int User_Patern = (int)NameProperty.PlaceUserPatterns;
            public const int TypePlace = (int)NameProperty.TypePlacePlace;
            public const int ViewInformation = (int)NameProperty.ViewInformation;
        }
    }
}
