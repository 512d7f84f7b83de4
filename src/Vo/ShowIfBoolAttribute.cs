using UnityEngine;

namespace Vo
{
    /// <summary>
    /// Shows the field in the inspector only while the named bool field is true.
    /// </summary>
    public class ShowIfBoolAttribute : PropertyAttribute
    {
        public readonly string boolName;

        public ShowIfBoolAttribute(string boolName)
        {
            this.boolName = boolName;
        }
    }
}
